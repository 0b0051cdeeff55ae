/*
 * Identifiers for the stage state machine's states and transitions. They are written as classes
 * with protected constructors, so only the static instances here or in subclasses exist. Each
 * value is a distinct object, told apart by reference. There are 10 transitions and 11 state IDs.
 */
using UnityEngine;

namespace StageFSM
{
	public class StageTransition : Transition
	{
		/// <summary>
		/// Protected so that no other code can create extra transition values.
		/// </summary>
		protected StageTransition() { }
		public static readonly StageTransition 	K_READY 		= new StageTransition();
		public static readonly StageTransition 	K_LOAD 			= new StageTransition();
		public static readonly StageTransition 	K_BEGIN 		= new StageTransition();
		public static readonly StageTransition 	K_WIN 			= new StageTransition();
		public static readonly StageTransition 	K_LOSE 			= new StageTransition();
		public static readonly StageTransition 	K_UPGRADE		= new StageTransition();
		public static readonly StageTransition	K_AWARD_CRATES	= new StageTransition();
		public static readonly StageTransition	K_PRESTIGE		= new StageTransition();
		public static readonly StageTransition	K_CANCEL		= new StageTransition();
		public static readonly StageTransition	K_RESET			= new StageTransition();
	}

	public class StageStateID : StateID
	{
		/// <summary>
		/// Protected for the same reason, so each state ID stays one shared instance.
		/// </summary>
		protected StageStateID() { }
		public static readonly StageStateID 	K_INIT 				= new StageStateID();
		public static readonly StageStateID 	K_PRE_STAGE			= new StageStateID();
		public static readonly StageStateID 	K_LOAD_STAGE 		= new StageStateID();
		public static readonly StageStateID 	K_STAGE_IN_PROGRESS	= new StageStateID();
		public static readonly StageStateID 	K_BOSS_IN_PROGRESS	= new StageStateID();
		public static readonly StageStateID 	K_FAILED			= new StageStateID();
		public static readonly StageStateID 	K_COMPLETED			= new StageStateID();
		public static readonly StageStateID 	K_UPGRADE			= new StageStateID();
		public static readonly StageStateID		K_AWARDING_CRATES	= new StageStateID();
		public static readonly StageStateID		K_PRESTIGE_SCREEN	= new StageStateID();
		public static readonly StageStateID		K_RESTART_STAGE		= new StageStateID();

	}
}
