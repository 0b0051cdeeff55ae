/*
 * Para zombie data: setting IsFalling raises OnFall when true, or OnLand with whether health is
 * zero when false, on every set even if unchanged; FallVelocity comes from the spawn settings.
 */
using UnityEngine;

[System.Serializable]
public class ParaZombieData : ZombieData
{
    private bool m_isFalling = false;
    
    public delegate void OnFallAction();
	public delegate void OnLandAction(bool a_dead);
	
	public event OnFallAction OnFall;
	public event OnLandAction OnLand;
    
    public bool IsFalling
    {
        get { return m_isFalling; }
        set 
        { 
		 	m_isFalling = value; 
			if(m_isFalling)//if started falling
			{
				if(OnFall != null)
				{
					OnFall();
				}
			}
			else if(OnLand != null)//else if landed
			{
				OnLand(m_health.IsZero());
			}
		}
    }
    
    public float FallVelocity { get; set; }
	
	public Vector3 TargetPosiiton { get; set; }
}
