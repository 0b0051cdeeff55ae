/*
 * Turns the local player's owned modules into gameplay bonuses. Each public getter names a module
 * id and asks GetStat, which scans the player's "owned" module list for that id and returns its
 * tuning value times its level, or 0 when the module is not owned. GetSurvivorBonusDamage instead
 * builds several ids and sums them through GetStats. The Calc helpers apply those bonuses to base
 * ammo and bullet counts for the matching gun types.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

public class VanArtifactManager : MonoBehaviour 
{
    public static float ZombieHealthModifier()
    {
        return GetStat( "zombie_health" );
    }

    public static float ZombieSpeedModifier()
    {
        return GetStat( "zombie_speed" );
    }

    /// <summary>
    /// Sums dmg_all, then one of dmg_leader or dmg_follow, then for non-Aoe guns dmg_ plus the
    /// lowercased gun type name; e.g. a follower with a Single gun adds dmg_all, dmg_follow and
    /// dmg_single.
    /// </summary>
    public static float GetSurvivorBonusDamage( GunType a_type, bool a_isLeader )
    {
        List<string> l_weaponTypes = new List<string>();
        l_weaponTypes.Add( "dmg_all" );

        if( a_isLeader ) {
            l_weaponTypes.Add( "dmg_leader" );
        } else { 
            l_weaponTypes.Add( "dmg_follow" );
        }

        if( a_type != GunType.Aoe ) {
            l_weaponTypes.Add( "dmg_" + a_type.ToString().ToLower() );
        }

        return GetStats( l_weaponTypes );
    }

    public static float GetInstantReloadChance()
    {
        // Clamped to 0..1 so a high module level cannot push the chance past 1.
        return Mathf.Clamp01( GetStat( "reload_instant" ) );
    }

    public static float GetReloadSpeedBonus()
    {
        return GetStat( "reload_speed" );
    }

    // ammo size modifiers
    public static float GetPistolClipBonus()
    {
        return GetStat( "ex_single" );
    }

    public static int CalcAmmoCount( int a_count, GunType a_gunType )
    {
        // Only Single guns get the clip bonus, and the product is truncated: 12 rounds with a 0.25
        // bonus gives 15, while a 0.3 bonus gives 15.6, truncated to 15.
        return ( a_gunType == GunType.Single )
            ? ( int )( a_count * ( 1f + VanArtifactManager.GetPistolClipBonus() ) )
            : a_count;
    }

    public static int GetShotgunFireBonus()
    {
        return ( int )GetStat( "ex_spread" );
    }

    public static int GetRifleBurstFireBonus()
    {
        return ( int )GetStat( "ex_burst" );
    }

    public static int CalcBulletsPerShotCount( int a_count, GunType a_gunType )
    {
        // Spread guns add the spread bonus, Burst guns add the burst bonus, and other types add
        // nothing.
        int l_bonus = 0;
        if( a_gunType == GunType.Spread ) {
            l_bonus = GetShotgunFireBonus();
        } else if( a_gunType == GunType.Burst ) {
            l_bonus = GetRifleBurstFireBonus();
        }

        return a_count + l_bonus;
    }

    public static  int GetAutoBonus()
    {
        return ( int )GetStat( "ex_auto" );
    }

    // active - builder damage, builder "speed" reduction
    public static float GetActiveExplosiveBonus()
    {
        return GetStat( "dmg_active" );
    }

    public static float GetActiveCooldownBonus()
    {
        return GetStat( "crit_cooldown" );
    }

    public static float GetActiveDurationBonus()
    {
        return GetStat( "active_duration" );
    }

    // $$$$
    public static float GetCriticalCoinBonus()
    {
        return GetStat( "crit_coin" );
    }

    // prestige
    public static float GetPrestigeLevelBonus()
    {
        return GetStat( "level_prestige" );
    }

    public static float GetPrestigeBossBonus()
    {
        return GetStat( "boss_prestige" );
    }

    private static float GetModifier( string a_id )
    {
        ModuleTuning l_module = TuningManager.Instance.moduleTuning[a_id];
        // Takes the larger of the percent value as a fraction and the flat value; e.g. percentVal
        // 10 and flatVal 0 gives 0.1.
        return Mathf.Max( ( l_module.percentVal / 100f ), l_module.flatVal );
    }

    private static float GetStat( string a_id )
    {
        float l_modifier = 0f;
        HybridDictionary l_dict = ( HybridDictionary )Playground.App.Manager.LocalPlayer.Property( "modules" );
        IList l_owned = ( IList )l_dict["owned"];
        // Stops at the first owned entry with a matching id, so a duplicate entry for the same id
        // is not counted.
        foreach( HybridDictionary l_module in l_owned ) {
            string l_owned_id = Convert.ToString( l_module["id"] );
            if( l_owned_id == a_id ) {
                int l_owned_level = Convert.ToInt32( l_module["lvl"] );
                l_modifier = GetModifier( l_owned_id ) * l_owned_level;
                break;
            }
        }

        return l_modifier;
    }

    private static float GetStats( List<string> a_id )
    {
        float l_modifier = 0f;
        HybridDictionary l_dict = ( HybridDictionary )Playground.App.Manager.LocalPlayer.Property( "modules" );
        IList l_owned = ( IList )l_dict["owned"];
        // Unlike GetStat, this keeps scanning and adds every matching entry, so duplicate entries
        // for one id are each counted.
        foreach( HybridDictionary l_module in l_owned ) {
            string l_owned_id = Convert.ToString( l_module["id"] );
            if( a_id.Contains( l_owned_id ) ) {
                int l_owned_level = Convert.ToInt32( l_module["lvl"] );
                l_modifier += GetModifier( l_owned_id ) * l_owned_level;
            }
        }

        return l_modifier;
    }
}
