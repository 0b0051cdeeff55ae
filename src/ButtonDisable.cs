/*
 * Switches a set of optional UI parts between a normal and a greyed-out look with one call to
 * SetEnabled. Each reference is null-checked, so any mix of fields can be left empty. Disabling
 * turns off the Button's interaction, hides the badge and gives every other part the greyscale
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisable : MonoBehaviour
{
    public Button      buttonScript;
    public Image       badge;
    public Image       button;
    public Image       decal;
    public Text        damageText;
    public Text        costText;
    public Image       coinIcon;
    public Image       arrow;
    public Text        anyText;
    public Material    greyscale;

    public void SetEnabled(bool enabled)
    {
        // When no greyscale material is assigned, it is taken from the front-end screen singleton
        // and kept, so that singleton must exist by the first call.
        if(greyscale == null)
        {
            greyscale = OpenFrontEndScreen.Instance.greyscaleMat;
        }

        if(buttonScript != null)
        {
            buttonScript.interactable = enabled;
        }


        if(badge != null)
        {
            badge.enabled = enabled;
        }


        if(button != null)
        {
            // A null material returns a UI Graphic to its default material, which is how enabling
            // undoes the grey.
            button.material = enabled ? null : greyscale;
        }

        if(decal != null)
        {
            decal.material = enabled ? null : greyscale;
        }

        if(damageText != null)
        {
            damageText.material = enabled ? null : greyscale;
        }

        if(costText != null)
        {
            costText.material = enabled ? null : greyscale;
        }

        if(anyText != null)
        {
            anyText.material = enabled ? null : greyscale;
        }

        if(coinIcon != null)
        {
            coinIcon.material = enabled ? null : greyscale;
        }

        if(arrow != null)
        {
            arrow.material = enabled ? null : greyscale;
        }
    }
}
