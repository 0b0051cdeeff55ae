/*
 * Keeps one zombie type's hat sprites and picks one to show. UpdateHatPool narrows m_icons to the
 * hats whose tuning, keyed by sprite name, covers the current stage and matches the level, or
 * allows all levels. GetHat then draws one pooled sprite at random and keeps it only if it passes
 * that hat's spawn-rate roll; otherwise it returns null. Awake must run before UpdateHatPool,
 * because Awake fetches the tuning table.
 */
using UnityEngine;
using System.Collections.Generic;

public class HatAssets : MonoBehaviour
{
    public List<Sprite> m_icons;
    private List<Sprite> m_iconsPool = new List<Sprite>();
    private Dictionary<string, HatTuning> hatTuning;

    void Awake ()
    {
        hatTuning = TuningManager.Instance.hatTuning;
    }

    public Sprite GetHat ()
    {
        if( m_iconsPool != null && m_iconsPool.Count > 0 )
        {
            return GetRandomHat ();
        }

        return null;
    }

    public void UpdateHatPool(int p_currentStage, Level p_level)
    {
        m_iconsPool.Clear();
        foreach (Sprite hat in m_icons)
        {
            if (hat == null) continue;

            HatTuning curHat;
            if (hatTuning.TryGetValue(hat.name, out curHat))
            {
                if (p_currentStage >= curHat.dayMin && p_currentStage <= curHat.dayMax)
                {
                    // The level is matched by comparing the string forms of Level and
                    // HatLevelOption.
                    if (p_level.ToString() == curHat.Level.ToString() || curHat.Level == HatLevelOption.All)
                    {
                        m_iconsPool.Add(hat);
                    }
                }
            }
        }

    }

    private Sprite GetRandomHat ()
    {
        Sprite temp = m_iconsPool[Random.Range( 0, m_iconsPool.Count )];
        
        HatTuning curHat;
        if (hatTuning.TryGetValue(temp.name, out curHat)){
            // For example, a spawnRate of 0.25 gives the drawn hat about a one-in-four chance; the
            // rest of the time no hat is shown.
            return ( Random.value < curHat.spawnRate ) ? temp : null;  
        } 
        
        return null;
    }
}
