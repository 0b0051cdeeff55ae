/*
 * Opens and closes the crate screen, and starts loading loot into the LootManager. IsOpen follows
 * ShowOpenCrate and HideOpenCrate.
 */
using UnityEngine;

public class CrateScreen : MonoBehaviour
{
    public GameObject m_crate;
    public GameObject m_crateObjects;
    public GameObject m_infoCanvas;
    public FadeScript m_fade;

    private LootManager lootManager;

    public bool IsOpen
    {
        get;
        set;
    }

    public void InitCrateWithItems(bool isTournamentRewards = false, int rank = 0)
    {
        // The LootManager is found in the scene the first time and cached after that.
        if (lootManager == null)
        {
            lootManager = FindObjectOfType<LootManager>();
        }

        lootManager.LoadData(isTournamentRewards,rank);
    }

    private void SetCameras()
    {
        // All three canvases render through the current main camera.
        this.GetComponent<Canvas>().worldCamera = Camera.main;
        m_crateObjects.GetComponent<Canvas>().worldCamera = Camera.main;
        m_infoCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void ShowOpenCrate()
    {
        IsOpen = true;
        // Turning on the camera's Physics2DRaycaster lets the event system hit 2D colliders while
        // the crate is shown. This assumes a main camera that has one.
        Camera.main.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>().enabled = true;
        m_crate.SetActive(true);
        m_fade.FadeIn(0.5f);
    }

    public void HideOpenCrate()
    {
        // Unlike showing, hiding checks for the camera and the raycaster first, so it still works
        // if either is gone.
        if (Camera.main && Camera.main.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>())
        {
            Camera.main.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>().enabled = false;
        }

        m_crate.SetActive(false);
        m_fade.FadeOut(0.1f);
        IsOpen = false;
    }
}
