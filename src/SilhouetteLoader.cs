using UnityEngine;

public class SilhouetteLoader : MonoBehaviour
{
    public delegate void SilhouettePuppet(RevealSurvivor a_revealSurvivor);

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Builds the bundle name as "survivor_" plus the ID and loads a prefab with the same name as
    /// the ID. The callback only runs when both the bundle and the prefab load, so callers must not
    /// wait on it.
    /// </summary>
    public static void LoadSilhouettePuppet(string a_survivorID, Transform a_anchor, Vector3 a_scale, SilhouettePuppet a_callback = null, string a_layer = "ui_front_end_puppets")
    {
		string survivorName = a_survivorID;
		string bundleName = "survivor_" + survivorName;

		AssetManager.Instance.RequestAssetBundle(bundleName, delegate(AssetBundle assetBundle)
        {
            if (assetBundle != null)
            {
                GameObject prefab = assetBundle.LoadAsset<GameObject>(survivorName);

				if (prefab == null)
				{
					Debug.LogError("ERROR: " + survivorName + "Prefab is null");
				}
				else
				{
					GameObject survivor = Instantiate(prefab);

					//Rename the puppet
					survivor.name = a_survivorID;

					//Parent puppet
					survivor.transform.parent = a_anchor;

					//Scale and position puppet
					survivor.transform.localScale = a_scale;
					survivor.transform.localPosition = Vector3.zero;


					// Load the equipped weapon onto the survivor, and set the layers of all graphic so it'll show up on the map
					GunLoader gunLoader = FindObjectOfType<GunLoader>();
					// Only survivors the local player owns get a weapon. Others appear unarmed but
					// still get layered and revealed.
					if (LocalPlayer.Instance.survivors.ContainsKey(survivorName))
					{
						SurvivorInfo survivorInfo = LocalPlayer.Instance.survivors[survivorName];

						int rankLevel = survivorInfo.rankStats.currentLvl;
						gunLoader.EquippedWeapon(survivorInfo.gunType, survivor, rankLevel, a_layer, survivorName);
					}

					// Runs after the weapon is attached, so the gun's renderers also move to the
					// requested sorting layer.
					Renderer[] renderers = survivor.GetComponentsInChildren<Renderer>();
					foreach (var r in renderers)
					{
						r.sortingLayerName = a_layer;
					}

					RevealSurvivor revealSurvivor = survivor.AddComponent<RevealSurvivor>();
					revealSurvivor.Init();

					if (a_callback != null)
					{
						a_callback(revealSurvivor);
					}
				}

                // Runs whether or not the prefab loaded. Passing false keeps the objects already
                // created from the bundle alive.
                AssetManager.Instance.UnloadAssetBundle(bundleName, false);
            }
        }, 3);
    }
}
