/*
 * Hides its own GameObject on Awake, so it starts inactive at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSpawnTemplateName : MonoBehaviour
{
	private Text m_text;

	private string m_spawnTemplateName;

	private string m_bossName;

    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
