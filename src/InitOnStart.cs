/*
 * Refills the cells of the required LoopScrollRect once, when Start runs.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(LoopScrollRect))]
[DisallowMultipleComponent]

public class InitOnStart : MonoBehaviour
{
	private void Start ()
	{
		GetComponent<LoopScrollRect>().RefillCells();
	}
}
