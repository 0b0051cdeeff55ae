/*
 * Identifiers for the boss wave states. Each is a distinct static instance, and the protected
 * constructor limits new ones to this class and its subclasses.
 */
using UnityEngine;

namespace BossWaveFSM
{
	public class BossWaveStateID: ZombieFSM.ZombieStateID
	{
		protected BossWaveStateID() {}
		public static readonly BossWaveStateID K_BOSS_WAVE_INITIALIZING = new BossWaveStateID();
		public static readonly BossWaveStateID K_BOSS_WAVE_SPAWNING = new BossWaveStateID();
		public static readonly BossWaveStateID K_BOSS_WAVE_FINISHSPAWNING = new BossWaveStateID();
		public static readonly BossWaveStateID K_BOSS_WAVE_ENDED = new BossWaveStateID();
	}
}
