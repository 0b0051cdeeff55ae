using UnityEngine;
using System;
using System.Collections.Generic;
using ManagedProperties;

/// <summary>
/// Encapsulates what the ability system needs to affect the stats of the game.
/// </summary>
[Serializable]
public class PassiveAbility
{
    public enum TypeEnum
    {
        INTEGER,
        FLOAT
    }
    
    public float m_modifier;
    public string m_statName;
    public GameObject m_object;
    
    [Header("Stat Type")]
    public TypeEnum m_enumStatType;
    
    /// <param name="m_group">If the stat needs to hit all objects under the group (FSM, MONSTER, SURV), specify the group instead of the m_object</param>
    public PropertyGroups m_group = PropertyGroups.K_NONE;
    
    /// <summary>
    /// Destructor. Unregisters from property delegates.
    /// </summary>
    ~PassiveAbility()
    {
        // Runs on the finalizer thread at an unpredictable time, so handlers stay attached until
        // collection.
        switch(m_enumStatType)
        {
            case TypeEnum.INTEGER:
                DisconnectMutablePropertyToModifier<Int32>();
                break;
                
            case TypeEnum.FLOAT:
                DisconnectMutablePropertyToModifier<float>();
                break;
        }
    }
    
    public void Init()
    {
        // Nothing is connected until Init is called; calling it again adds a second copy of the
        // handler.
        switch(m_enumStatType)
        {
            case TypeEnum.INTEGER:
                ConnectMutablePropertyToModifier<Int32>();
                break;
                
            case TypeEnum.FLOAT:
                ConnectMutablePropertyToModifier<float>();
                break;
        }
    }
    
    /// <summary>
    /// Disconnects a mutable property to a modifer.
    /// </summary>
    public void DisconnectMutablePropertyToModifier<T>()
    {
        // If there is no group, we just need to connect the delegate to the property.
        if (m_group == PropertyGroups.K_NONE)
        {
            if (PropertiesManager<T>.Instance.HasProperty(m_object.GetInstanceID(), m_statName))
            {
                MutableProperties<T> property = (MutableProperties<T>) PropertiesManager<T>.Instance.GetProperty(m_object.GetInstanceID(), m_statName);
                // OnModify<T> built from the same instance compares equal, so this removes the
                // handler added in Connect.
                property.OnGet -= OnModify<T>;
            }
        // Else, we need to grab all the properties in that group and then connect them all.
        }
        else
        {
            List<ManagedProperty<T>> properties = PropertiesManager<T>.Instance.GetGroupProperties(m_group, m_statName);
            foreach (ManagedProperty<T> property in properties)
            {
                ((MutableProperties<T>)property).OnGet -= OnModify<T>;
            }
        }
    }

    /// <summary>
    /// Connects a mutable property to a modifer.
    /// </summary>
    public void ConnectMutablePropertyToModifier<T>()
    {
        // If there is no group, we just need to connect the delegate to the property.
        if (m_group == PropertyGroups.K_NONE)
        {
            if (PropertiesManager<T>.Instance.HasProperty(m_object.GetInstanceID(), m_statName))
            {
                MutableProperties<T> property = (MutableProperties<T>) PropertiesManager<T>.Instance.GetProperty(m_object.GetInstanceID(), m_statName);
                property.OnGet += OnModify<T>;
            }
        // Else, we need to grab all the properties in that group and then connect them all.
        }
        else
        {
            List<ManagedProperty<T>> properties = PropertiesManager<T>.Instance.GetGroupProperties(m_group, m_statName);
            foreach (ManagedProperty<T> property in properties)
            {
                ((MutableProperties<T>)property).OnGet += OnModify<T>;
            }
        }
    }

    /// <summary>
    /// Modifies the value of the stat.
    /// </summary>
    /// <param name="a_orginalValue">The orginal value of the stat.</param>
    /// <param name="a_currentValue">A modifiable copy of the value of the stat.</param>    
    public void OnModify<T>(T a_orginalValue, ref T a_currentValue)
    {
        // Adds a fraction of the base value to the running value, e.g. base 10, modifier 0.2,
        // current 12 gives 14; chained modifiers stack additively on the base.
        float newValue = Convert.ToSingle(a_orginalValue) * m_modifier + Convert.ToSingle(a_currentValue);
        // For Int32, ChangeType rounds to the nearest integer, e.g. 14.5 becomes 14.
        a_currentValue = (T)Convert.ChangeType(newValue, typeof(T));
    }
}
