/*
 * Transition identifiers for the treasure zombie machine. The shown states request K_WAIT
 * (InitState), K_DISAPPEAR (InitWaitState and VisibleState), K_APPEAR (HiddenState), and K_RETURN
 * and K_KILL (ShotState).
 */
namespace TreasureZombieFSM
{
    public class TreasureZombieTransition : Transition
    {
        protected TreasureZombieTransition() { }
        public static readonly TreasureZombieTransition K_WAIT = new TreasureZombieTransition();
        public static readonly TreasureZombieTransition K_SHOT = new TreasureZombieTransition();
        public static readonly TreasureZombieTransition K_DISAPPEAR = new TreasureZombieTransition();
        public static readonly TreasureZombieTransition K_APPEAR = new TreasureZombieTransition();
        public static readonly TreasureZombieTransition K_RETURN = new TreasureZombieTransition();
        public static readonly TreasureZombieTransition K_KILL = new TreasureZombieTransition();
    }
}
