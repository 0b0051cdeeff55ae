/*
 * Keeps an object active only on iPad and places it at y -6.5. Once the icon finder exists, it
 * gives the object's SpriteRenderer the "bg_bottom" sprite, and UpdateUI reapplies the iPad check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnableForIPad : UIScaler
{
    void Awake()
    {
        Vector3 newPosition = transform.position;
        newPosition.y = -6.5f;
        transform.position = newPosition;
        gameObject.SetActive(TransistionEditor.Instance.IsIPad);
        if (TransistionEditor.Instance.IsIPad)
        {
            // Started only when the object stays active, since Unity cannot run coroutines on an
            // inactive object.
            StartCoroutine(SetBlockingSprite());
        }
    }

    public override void UpdateUI()
    {
        gameObject.SetActive(TransistionEditor.Instance.IsIPad);
    }

    private IEnumerator SetBlockingSprite()
    {
        while (ItemIconFinder.Instance == null)
        {
            yield return null;
        }

        Sprite sprite = ItemIconFinder.Instance.GetSpriteByName("bg_bottom");
        SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();

        if (renderer)
        {
            renderer.sprite = sprite;
        }
    }
}
