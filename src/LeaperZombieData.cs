/*
 * Leaper state shared by the controller, FSM states and view. Setting IsFalling raises OnFall when
 * the value is true, or OnLand with whether health is zero when it is false, on every set even if
 * the value is unchanged.
 */
using UnityEngine;

[System.Serializable]
public class LeaperZombieData : ZombieData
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
    
	/// <summary>
	/// LeaperEnterState sets this true only after touchdown, once the walking animation plays, so
	/// it lags behind IsFalling becoming false.
	/// </summary>
	public bool HasLanded { get; set; }
	
    public float InitVelocity { get; set; }
	public Vector3 CurrentVelocity { get; set; }
	public Vector3 TargetPosiiton { get; set; }
}
