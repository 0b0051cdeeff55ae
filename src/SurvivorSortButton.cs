/*
 * Drives the button that cycles the survivor sort. On enable it finds the SurvivorSort in the
 * scene, shows the current sort's label, subscribes to sort changes and adds a fresh ScaleIn
 * component. On disable it unsubscribes, restores the scale captured in Awake and destroys that
 * component. A click plays a sound, notifies TransistionEditor and asks SurvivorSort to move to
 * the next sort type; the resulting change event updates the label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SurvivorSortButton : MonoBehaviour
{
    SurvivorSort m_survivorSort;

    ScaleIn mEnterAnim;

    Vector3 m_originalScale = Vector3.one;

    Dictionary<SurvivorRankType, string> m_messages;

    void Awake()
    {
        // Awake runs before OnEnable adds ScaleIn, so this is the scale OnDisable restores.
        m_originalScale = gameObject.GetComponent<RectTransform>().localScale;
    }

    // Use this for initialization
    void OnEnable()
    {       
        // Label text for each sort type, built once and kept across enables.
        if (m_messages == null)
        {
            m_messages = new Dictionary<SurvivorRankType, string>();
            m_messages.Add(SurvivorRankType.Rank, "RANK");
            m_messages.Add(SurvivorRankType.Rarity, "RARITY");
            m_messages.Add(SurvivorRankType.Star, "STARS");

        }

        // Found once. If no SurvivorSort exists, the label is never set and clicks only play the
        // sound and transition.
        if (m_survivorSort == null)
        {
            m_survivorSort = FindObjectOfType<SurvivorSort>();
        }

        if (m_survivorSort != null)
        {
            SetText(m_survivorSort.CurrentSurvivorRankType);

            // subscribe to sort change events
            m_survivorSort.OnSurvivorSortTypeChanged += OnSurvivorSortTypeChanged;
        }

        // OnDisable destroys this component, so repeated enables don't stack ScaleIn components.
        mEnterAnim = gameObject.AddComponent<ScaleIn>();
    }

    void OnDisable()
    {
        if (m_survivorSort != null)
        {
            m_survivorSort.OnSurvivorSortTypeChanged -= OnSurvivorSortTypeChanged;
        }

        // Reset the scale to 100
        gameObject.GetComponent<RectTransform>().localScale = m_originalScale;

        // Destroy the enter animation
        Destroy(mEnterAnim);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnSurvivorSortButtonClicked()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(gameObject);

        if (m_survivorSort != null)
        {
            m_survivorSort.OnSurvivorSortButtonClicked();
        }
    }

    // update text based on sorted state
    void OnSurvivorSortTypeChanged(SurvivorRankType a_type)
    {
        SetText(a_type);
    }

    // show how survivor list is sorted
    void SetText(SurvivorRankType a_type)
    {
        // Reads CurrentSurvivorRankType instead of the argument; the two match when the event
        // fires, because the field is set first. Rarity shows as "TOGGLE:", a newline, then
        // "RARITY", and a type missing from the table shows an empty label.
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            string nextSortText = m_messages.ContainsKey(m_survivorSort.CurrentSurvivorRankType) ? m_messages[m_survivorSort.CurrentSurvivorRankType].ToString().ToUpper() : string.Empty;
            text.text = "TOGGLE:" + System.Environment.NewLine + nextSortText;
        }
    }
}
