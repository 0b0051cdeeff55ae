/*
 * Scene component that maps gun types to UI data and equip prefabs, and attaches weapon models to
 * character puppets. Awake builds the UI dictionary from five inspector fields, and a lookup that
 * runs first builds it lazily. EquippedWeapon reuses an UpgradableGun already under the puppet's
 * right-hand bone, or instantiates the prefab there. It then swaps magazine sprites on named bones
 * and sets the gun's level, render layer and owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GunLoader : MonoBehaviour
{
	#region Inspector Variables

	public List<SpecialGunData> m_specialGuns;
	public List<GunEquipData> m_guns;
	public GunUIData m_pistolUI;
	public GunUIData m_shotgunUI;
	public GunUIData m_uziUI;
	public GunUIData m_machineGunUI;
	public GunUIData m_aoeGunUI;

	#endregion

	#region Member Variables

	private Dictionary<GunType, GunUIData> m_uiData;

	public Material m_defaultSpriteMaterial;

	public List<Sprite> m_shotgunHolder;

	public List<Sprite> m_machineGunMag;

	#endregion

	#region Unity lifecycle

	private void Awake()
	{
		InitGuns();
	}

	#endregion

	#region Private Methods

	private void InitGuns()
	{
		// Dictionary.Add throws on a duplicate key, so the five UI fields must have distinct
		// m_gunType values.
		m_uiData = new Dictionary<GunType, GunUIData>();
		m_uiData.Add(m_pistolUI.m_gunType, m_pistolUI);
		m_uiData.Add(m_shotgunUI.m_gunType, m_shotgunUI);
		m_uiData.Add(m_uziUI.m_gunType, m_uziUI);
		m_uiData.Add(m_machineGunUI.m_gunType, m_machineGunUI);
		m_uiData.Add(m_aoeGunUI.m_gunType, m_aoeGunUI);
	}

	#endregion

	#region Public Methods

	public GunUIData GetGunUIDataByGunDamageType(GunType a_type, string a_survivor = null)
	{
		if (m_uiData == null)
		{
			InitGuns();
		}

		// A survivor-specific entry takes priority over the type lookup, and the first matching
		// entry in the list is returned.
		if (a_survivor != null)
		{
			for (int i = 0; i < m_specialGuns.Count; i++)
			{
				if (m_specialGuns[i].m_survivorId == a_survivor)
				{
					return m_specialGuns[i].m_data;
				}
			}
		}

		if (m_uiData.ContainsKey(a_type))
		{
			return m_uiData[a_type];
		}

		// Null when no special entry matches and the type is not one of the five UI types.
		return null;
	}

	public GameObject GetGunByGunDamageType(GunType a_type)
	{
		if (m_uiData == null)
		{
			InitGuns();
		}

		// First throws InvalidOperationException when m_guns has no entry for the type; GetGun
		// behaves the same way.
		GunEquipData gun = m_guns.Where(x => x.m_gunType == a_type).First();

		return gun.m_prefab;
	}

	private GunEquipData GetGun(GunType a_type)
	{
		return m_guns.Where(x => x.m_gunType == a_type).First();
	}

	public GameObject EquippedWeapon(GunType a_gunType, GameObject a_puppet, int a_rankLevel, string a_renderLayer, string a_survivorID = "")
	{
		// The puppet must have this bone path for the lookup below to succeed.
		Transform weaponBone = a_puppet.transform.Find("pelvis/spine/spine1/spine2/Rarm/Rforearm/Rhand");

		GunEquipData gun = GetGun(a_gunType);

		UpgradableGun upgradableGun = weaponBone.GetComponentInChildren<UpgradableGun>();
		GameObject model = null;
		if (upgradableGun == null)
		{
			model = GameObject.Instantiate(gun.m_prefab);
			model.name = gun.m_prefab.name;
			// Setting the parent keeps the world pose, so the prefab's local offsets are saved and
			// reapplied to be relative to the hand bone, and the scale is reset to one.
			Vector3 localPos = model.transform.localPosition;
			Quaternion localRot = model.transform.localRotation;
			model.transform.parent = weaponBone;
			model.transform.localScale = Vector3.one;
			model.transform.localPosition = localPos;
			model.transform.localRotation = localRot;
			upgradableGun = model.GetComponent<UpgradableGun>();
		}
		else
		{
			model = upgradableGun.gameObject;
		}

		// The clip sprite goes on each named bone that exists and has a SpriteRenderer, with
		// sortingOrder -1.
		if (gun.m_clip != null)
		{
			if (!string.IsNullOrEmpty(gun.m_bone))
			{
				Transform clip = a_puppet.transform.Find(gun.m_bone);
				if (clip)
				{
					SpriteRenderer clipSprite = clip.GetComponent<SpriteRenderer>();
					if (clipSprite)
					{
						clipSprite.sprite = gun.m_clip;
						clipSprite.material = m_defaultSpriteMaterial;
						clipSprite.sortingOrder = -1;
					}
				}
			}

			if (!string.IsNullOrEmpty(gun.m_handBone))
			{
				Transform hTran = a_puppet.transform.Find(gun.m_handBone);
				if (hTran)
				{
					SpriteRenderer clipSprite = hTran.GetComponent<SpriteRenderer>();
					if (clipSprite)
					{
						clipSprite.sprite = gun.m_clip;
						clipSprite.material = m_defaultSpriteMaterial;
						clipSprite.sortingOrder = -1;
					}
				}
			}
		}
		
		// Spread guns also put the clip sprite on the shell object.
		if (a_gunType == GunType.Spread && gun.m_clip)
		{
			Transform shell = a_puppet.transform.Find("uncommon_shotgun_shell");
			if (shell)
			{
				SpriteRenderer shellSprite = shell.GetComponent<SpriteRenderer>();
				if (shellSprite)
				{
					shellSprite.sprite = gun.m_clip;
				}
			}
		}
		// A prefab without UpgradableGun is returned without level, layer or owner setup.
		if (upgradableGun == null)
		{
			return model;
		}
		upgradableGun.SetLevel(a_rankLevel);
		upgradableGun.SetRenderLayer(a_renderLayer);

		if (!string.IsNullOrEmpty(a_survivorID))
		{
			upgradableGun.SetOwner(a_survivorID);
		}

		return model;
	}

	#endregion
}
