/*
 * Picks uniformly random points in a rectangle centred on the object's position. Only the Rect's
 * width and height are used: a width of 4 gives x offsets from -2 to 2.
 */
using UnityEngine;

public class SpawnArea : MonoBehaviour 
{
	public Rect area;
		
	public float GetAreaOfSpawnArea()
	{
        return area.width * area.height;
	}

	public Vector3 GetRandomLocation()
	{
		float randX = Random.Range(-area.width/2.0f, area.width/2.0f);
		float randY = Random.Range(-area.height/2.0f, area.height/2.0f);
        
		return new Vector3(randX, randY, 0) + transform.position;
    }
}
