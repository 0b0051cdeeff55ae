using UnityEngine;

/// <summary>
/// This component has no behaviour.
/// </summary>
public class BossWaveAI : MonoBehaviour 
{
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{	
	}
}
