/*
 * State identifiers for the treasure zombie machine; the protected constructor means new values
 * come only from subclasses, and each of the six fields is a distinct object.
 */
namespace TreasureZombieFSM
{
    public class TreasureZombieStateID : StateID
    {
        protected TreasureZombieStateID() { }
        public static readonly TreasureZombieStateID K_INIT = new TreasureZombieStateID();
        public static readonly TreasureZombieStateID K_INIT_WAIT = new TreasureZombieStateID();
        public static readonly TreasureZombieStateID K_HIDDEN = new TreasureZombieStateID();
        public static readonly TreasureZombieStateID K_VISIBLE = new TreasureZombieStateID();
        public static readonly TreasureZombieStateID K_SHOT = new TreasureZombieStateID();
        public static readonly TreasureZombieStateID K_DEAD = new TreasureZombieStateID();
    }
}
