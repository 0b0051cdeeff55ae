/*
 * Transition identifiers for the boss-wave machine: four shared static instances, each a distinct
 * object; the protected constructor lets only this class and subclasses create more.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BossWaveFSM
{
	public class BossWaveTransition : ZombieFSM.ZombieTransition
	{
		public static readonly BossWaveTransition K_BOSS_WAVE_INIT = new BossWaveTransition();
		public static readonly BossWaveTransition K_BOSS_WAVE_SPAWN = new BossWaveTransition();
		public static readonly BossWaveTransition K_BOSS_WAVE_FINISHSPAWN = new BossWaveTransition();
		public static readonly BossWaveTransition K_BOSS_WAVE_END = new BossWaveTransition();
		
		protected BossWaveTransition() {}
	}
}
