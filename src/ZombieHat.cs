/*
 * Loads one hat set per zombie type from Resources and puts a chosen hat sprite on a zombie's head
 * bone. Initialize creates the lookup and starts a coroutine that clones each "hats_" prefab under
 * this object and keeps its HatAssets under the type name. AddHat picks the set by the zombie
 * GameObject's name, so that name must be exactly one of the four types. UpdateHatsPool refilters
 * every loaded set for the stage and level. Calls made before loading finishes see only the sets
 * loaded so far.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieHat : MonoBehaviour
{
    // paths to zombies can be found in ZombieAssets prefab
    private const string k_walker = "Puppet/pelvis/spine_1/spine_2/neck/head/sprite_head_GEO/hat";
    /// <summary>
    /// Walker and runner rigs use the same hat bone path.
    /// </summary>
    private const string k_runner = "Puppet/pelvis/spine_1/spine_2/neck/head/sprite_head_GEO/hat";
    private const string k_tank = "Puppet/spine/waist/pecks/head/tank_head_GEO/head";
    private const string k_prince = "Puppet/spine/belly_spine/neck/head/boomer_head_GEO/hat";

    private Dictionary<string, HatAssets> m_hats;

    public void Initialize ()
    {
        m_hats = new Dictionary<string, HatAssets>();
        
        StartCoroutine(LoadHatAsync());
    }
    
    private IEnumerator LoadHatAsync()
    {
        string[] zombies = new string[]{"walker", "runner", "tank", "prince"};
        
        foreach (string zombie in zombies)
        {
            //load hat prefab
            string id = "hats_" + zombie;

            // Waiting frame by frame keeps loading from blocking. The sets load one after another
            // in array order.
            ResourceRequest req = Resources.LoadAsync<GameObject>(id);
            
            while (!req.isDone)
            {
                yield return null;
            }
            
            GameObject temp = Instantiate(req.asset as GameObject);

            // Parenting the clone here ties its lifetime to this object.
            temp.transform.parent = transform;

            HatAssets hats = temp.GetComponent<HatAssets>();
            if (hats)
            {
                // A prefab without HatAssets stays as a child but is not registered, so that type
                // gets no hats.
                m_hats.Add(zombie, hats);
            }

        }
        
    }

    // NOTE: the hat sprites are layered within the ZombieAssets prefab, since the original zombies have their own sprites hard coded into their bone children.
    public void AddHat(GameObject go)
    {
        // Unknown types, and types whose set has not loaded yet, get no hat.
        if (!m_hats.ContainsKey(go.name))
        {
            return;
        }

        // GetHat can return null. Assigning null to the renderer clears it, so a reused zombie
        // loses an earlier hat.
        Sprite _icon = m_hats[go.name].GetHat();

        if(go.name == "walker")
        {
            AddHat(go, k_walker, _icon);
        }
        else if(go.name == "runner")
        {
            AddHat(go, k_runner, _icon);
        }
        else if (go.name == "tank")
        {
            AddHat(go, k_tank, _icon);
        }
        else if (go.name == "prince")
        {
            AddHat(go, k_prince, _icon);
        }
    }
    
    public void UpdateHatsPool(int p_currentStage, Level p_level)
    {
        foreach (var zombie in m_hats)
        {
            zombie.Value.UpdateHatPool(p_currentStage, p_level);
        }
    }
    
    private static void AddHat ( GameObject go, string path, Sprite sprite )
    {
        Transform temp = go.transform.Find( path );

        if ( temp ) 
        {
            Vector3 fixedPosition = temp.transform.localPosition;
            // Only the local z is changed, to a fixed -0.1, so repeated calls leave the bone at
            // the same depth.
            fixedPosition.z = -0.1f;
            temp.transform.localPosition = fixedPosition;

            SpriteRenderer sr = temp.GetComponent<SpriteRenderer>();
            if ( sr ) 
            {
                sr.sprite = sprite;
            }
        }
    }
}
