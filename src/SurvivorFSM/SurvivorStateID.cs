/*
 * Fixed set of survivor state identities; the protected constructor limits new instances to this
 * class and its subclasses.
 */
namespace SurvivorFSM
{
	public class SurvivorStateID : StateID
	{
		protected SurvivorStateID() {}

		/// <summary>
		/// Each field is its own instance and carries no data, so only its identity tells states
		/// apart.
		/// </summary>
		public static readonly SurvivorStateID K_INIT = new SurvivorStateID();
		public static readonly SurvivorStateID K_IDLING = new SurvivorStateID();
		public static readonly SurvivorStateID K_AIMING = new SurvivorStateID();
		public static readonly SurvivorStateID K_SHOOTING = new SurvivorStateID();
		public static readonly SurvivorStateID K_RELOADING = new SurvivorStateID();
		public static readonly SurvivorStateID K_RUNNING_AWAY = new SurvivorStateID();
		public static readonly SurvivorStateID K_ADVANCING = new SurvivorStateID();
	}
}
