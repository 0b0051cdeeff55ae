/*
 * Named transition requests that states pass to SurvivorControl.SetTransition; like the state
 * identities, each is a dataless instance created only here or in subclasses.
 */
namespace SurvivorFSM
{
	public class SurvivorTransition : Transition
	{
		protected SurvivorTransition() {}

		public static readonly SurvivorTransition K_RELOAD = new SurvivorTransition();
		public static readonly SurvivorTransition K_TAKE_AIM = new SurvivorTransition();
		public static readonly SurvivorTransition K_SHOOT = new SurvivorTransition();
		public static readonly SurvivorTransition K_IDLE = new SurvivorTransition();
		public static readonly SurvivorTransition K_RUN_AWAY = new SurvivorTransition();
		public static readonly SurvivorTransition K_ADVANCE = new SurvivorTransition();
	}
}
