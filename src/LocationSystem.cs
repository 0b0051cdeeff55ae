/*
 * Supplies spawn positions from spawn areas assigned in the scene, reached through a lazily found
 * singleton. General spawns come from a shuffled pool of lane indices that GetPositionToSpawn
 * draws from the end, reshuffling when nearly spent. Van positions also get a depth derived from
 * their height.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LocationSystem : MonoBehaviour
{
    public SpawnArea m_spawnArea;
    public SpawnArea m_treasureArea;
    public SpawnArea m_paratrooperLandingArea;
    public SpawnArea m_leaperTargetArea;
    public SpawnArea m_vanSpawnArea;
    public SpawnArea m_vanInitialSpawnArea;
    private int m_numOfLanes = 100;
    private int m_currentIndex;
    private List<int> m_availibleLanes;
    private static LocationSystem _instance;

    /// <summary>
    /// Caches the first LocationSystem found in the scene on first access; returns null if none
    /// exists.
    /// </summary>
    public static LocationSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LocationSystem>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // Holds 99 lane indices, 0 to 98, because Range gets m_numOfLanes - 1 as its count.
        m_availibleLanes = new List<int>(Enumerable.Range(0, m_numOfLanes - 1));
    }

    public void ResetAvailibleSpawnPositions()
    {
        // Draws move downward from the last index.
        m_currentIndex = m_availibleLanes.Count - 1;
        Shuffle(m_availibleLanes);
    }

    private void Shuffle(List<int> list)
    {   
        int n = m_availibleLanes.Count;
        // Swaps each slot from the end with a random slot at or below it.
        while (n > 1)
        {
            int k = UnityEngine.Random.Range(0, n);
            n--;
            int temp = list[n];
            list[n] = list[k];
            list[k] = temp;
        }
    }
    
    public Vector3 GetTreasurePositionToSpawn()
	{
        return GetPositionFromSpawnArea(m_treasureArea);
	}

    public Vector3 GetPositionToSpawn()
    {
        int idx = m_currentIndex;
        m_currentIndex--;
        int lane = m_availibleLanes[idx];
        
        // Example: height 9.9 gives lane height 0.1, so lane 30 sits 3 units above the area's
        // bottom edge.
        float laneHeight = m_spawnArea.area.height / (m_numOfLanes - 1);
        float distFromGround = laneHeight * lane;

        float y = m_spawnArea.transform.position.y - m_spawnArea.area.height / 2 + distFromGround;
        Vector3 pos = new Vector3(m_spawnArea.transform.position.x, y, -1f);
        
        // Reshuffles once the index reaches 20, so 78 lanes are drawn per shuffle; a call before
        // any reset uses index 0, then reshuffles.
        if (m_currentIndex <= 20)
        {
            ResetAvailibleSpawnPositions();
        }
        return pos;
    }

    public Vector3 GetPosForParatrooperToLand()
    {
        return m_paratrooperLandingArea.GetRandomLocation();
    }

    public Vector3 GetPosForLeaperToLand()
    {
        return m_leaperTargetArea.GetRandomLocation();
    }

    public Vector3 GetVanSpawnPosition()
    {
        Vector3 pos = GetPositionFromSpawnArea(m_vanSpawnArea);
        // Depth is clamped y plus 5: y = 2 gives z = 7, and y = -8 gives z = 0.
        pos.z = GetDepthPosition(pos.y);
        return pos;
    }

    public Vector3 GetVanInitialSpawnPosition()
    {
        Vector3 pos = GetPositionFromSpawnArea(m_vanInitialSpawnArea);
        pos.z = GetDepthPosition(pos.y);
        return pos;
    }

    public Vector3 GetPositionFromSpawnArea(SpawnArea a_spawnArea)
	{
        return a_spawnArea.GetRandomLocation();
    }

    // Map the y position to a depth value
    // Current implementation is very simplistic
    public float GetDepthPosition(float y)
    {
        // y belongs to [-5,5]
        // z belongs [0,10]
        return (Mathf.Clamp(y, -5, 5) + 5) / 10 * 10;
    }
}
