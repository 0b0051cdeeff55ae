using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic Utils functions for the ability system.
/// </summary>
public class AbilityUtils
{
    /// <summary>
    /// Disconnects a mutable property to a modifer.
    /// </summary>
    /// <param name="a_gameObject">The game object to look up the instance id.</param>    
    /// <param name="a_statName">The type of stat to connect.</param>
    /// <param name="a_delegate">The delegate functio nthat will be called during the property retrieval process.</param>
    public static void DisconnectMutablePropertyToModifier<T>(GameObject a_gameObject, ManagedProperties.PropertyGroups a_groups, string a_statName, MutableProperties<T>.GetAction a_delegate)
    {
        // If there is no group, we just need to connect the delegate to the property.
        if (a_groups == ManagedProperties.PropertyGroups.K_NONE)
        {
            // Nothing happens when the object has no property with this name.
            if (ManagedProperties.PropertiesManager<T>.Instance.HasProperty(a_gameObject.GetInstanceID(), a_statName))
            {
                // The cast assumes ungrouped properties are MutableProperties; another type throws
                // here.
                MutableProperties<T> property = (MutableProperties<T>) ManagedProperties.PropertiesManager<T>.Instance.GetProperty(a_gameObject.GetInstanceID(), a_statName);
                // Removing a delegate that was never added leaves the event unchanged.
                property.OnGet -= a_delegate;
            }
        // Else, we need to grab all the properties in that group and then connect them all.
        }
        else
        {
            // With a group set, the game object is ignored and every property of that name in the
            // group is affected.
            DisconnectMutablePropertyToModifier<T>(a_groups, a_statName, a_delegate);
        }
    }
    
    /// <summary>
    /// Disconnects a mutable property to a modifer.
    /// </summary>
    /// <param name="a_group">The property groups that this should disconnect to.</param>    
    /// <param name="a_statName">The type of stat to connect.</param>
    /// <param name="a_delegate">The delegate functio nthat will be called during the property retrieval process.</param>
    public static void DisconnectMutablePropertyToModifier<T>(ManagedProperties.PropertyGroups a_groups, string a_statName, MutableProperties<T>.GetAction a_delegate)
    {
        // K_NONE is ignored here, since the ungrouped case needs a game object.
        if (a_groups != ManagedProperties.PropertyGroups.K_NONE)
        {
            // The list is read at call time, so properties registered later are not reached and
            // keep no handler.
            List<ManagedProperty<T>> properties = ManagedProperties.PropertiesManager<T>.Instance.GetGroupProperties(a_groups, a_statName);
            foreach (ManagedProperty<T> property in properties)
            {
                ((MutableProperties<T>)property).OnGet -= a_delegate;
            }
        }
    }
    
    /// <summary>
    /// Connects a mutable property to a modifer.
    /// </summary>
    /// <param name="a_gameObject">The game object to look up the instance id.</param>    
    /// <param name="a_statName">The type of stat to connect.</param>
    /// <param name="a_delegate">The delegate functio nthat will be called during the property retrieval process.</param>
    public static void ConnectMutablePropertyToModifier<T>(GameObject a_gameObject, ManagedProperties.PropertyGroups a_groups, string a_statName, MutableProperties<T>.GetAction a_delegate)
    {
        // If there is no group, we just need to connect the delegate to the property.
        if (a_groups == ManagedProperties.PropertyGroups.K_NONE)
        {
            if (ManagedProperties.PropertiesManager<T>.Instance.HasProperty(a_gameObject.GetInstanceID(), a_statName))
            {
                // Uses the same lookup as the disconnect path so the delegate is added and removed
                // on the same property.
                MutableProperties<T> property = (MutableProperties<T>) ManagedProperties.PropertiesManager<T>.Instance.GetProperty(a_gameObject.GetInstanceID(), a_statName);
                // Each call adds the delegate again, so connecting twice applies the modifier
                // twice per read.
                property.OnGet += a_delegate;
            }
        // Else, we need to grab all the properties in that group and then connect them all.
        }
        else
        {
            // The group path is shared with the overload that needs no game object.
            ConnectMutablePropertyToModifier<T>(a_groups, a_statName, a_delegate);
        }
    }
    
    /// <summary>
    /// Connects a mutable property to a modifer.
    /// </summary>
    /// <param name="a_group">The property groups that this should connect to.</param>    
    /// <param name="a_statName">The type of stat to connect.</param>
    /// <param name="a_delegate">The delegate functio nthat will be called during the property retrieval process.</param>
    public static void ConnectMutablePropertyToModifier<T>(ManagedProperties.PropertyGroups a_groups, string a_statName, MutableProperties<T>.GetAction a_delegate)
    {
        // K_NONE is ignored here, since the ungrouped case needs a game object.
        if (a_groups != ManagedProperties.PropertyGroups.K_NONE)
        {
            List<ManagedProperty<T>> properties = ManagedProperties.PropertiesManager<T>.Instance.GetGroupProperties(a_groups, a_statName);
            foreach (ManagedProperty<T> property in properties)
            {
                ((MutableProperties<T>)property).OnGet += a_delegate;
            }
        }
    }
}
