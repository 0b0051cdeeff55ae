/*
 * Component with an empty Start; attaching it changes nothing.
 */
using UnityEngine;

public class SetFrontEndCamera : MonoBehaviour 
{
	void Start ()
	{
	}
}
