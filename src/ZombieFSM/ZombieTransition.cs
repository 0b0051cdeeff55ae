/*
 * Declares the transition identifiers passed to ZombieControl.SetTransition. They carry no data,
 * are told apart by reference, and the protected constructor limits creation to this class and
 * subclasses.
 */
namespace ZombieFSM
{
    public class ZombieTransition : Transition
    {
        public static readonly ZombieTransition K_SHOT = new ZombieTransition();
        public static readonly ZombieTransition K_HITBYEXPLOSION = new ZombieTransition();
        public static readonly ZombieTransition K_ATTACK_BARRIER = new ZombieTransition();
        public static readonly ZombieTransition K_ADVANCE = new ZombieTransition();
        public static readonly ZombieTransition K_DROP_COINS = new ZombieTransition();
        public static readonly ZombieTransition K_KILL = new ZombieTransition();

        protected ZombieTransition() { }
    }
}
