/*
 * State IDs and transitions that extend the zombie machine for the para zombie, plus its init
 * state, which ends by requesting K_ENTER_PARA so the controller moves it to the entering state.
 */
using UnityEngine;
using ZombieFSM;

namespace ParaZombieFSM
{
	public class ParaZombieStateID : ZombieFSM.ZombieStateID
	{
		public static readonly ParaZombieStateID K_ENTERING_PARA = new ParaZombieStateID();
		public static readonly ParaZombieStateID K_FALLING_DEAD = new ParaZombieStateID();
		
		protected ParaZombieStateID() {}
	}

	public class ParaZombieTransition : ZombieFSM.ZombieTransition
	{
		public static readonly ParaZombieTransition K_ENTER_PARA = new ParaZombieTransition();
		public static readonly ParaZombieTransition K_LAND = new ParaZombieTransition();
		public static readonly ParaZombieTransition K_KILL_IN_AIR = new ParaZombieTransition();
		
		protected ParaZombieTransition() {}
	}


	#region Para Init State

	public class ParaInitState : InitState
	{
		public ParaInitState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
		{
			 
		}
		
		/// <summary>
		/// The controller's table maps this transition from init to K_ENTERING_PARA.
		/// </summary>
		protected override void EndInit()
		{
			m_gameObject.GetComponent<ZombieControl>().SetTransition(ParaZombieTransition.K_ENTER_PARA);
		}
	}
	#endregion
}
