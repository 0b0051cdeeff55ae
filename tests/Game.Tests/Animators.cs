using System;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The animator controllers the game's prefabs carry (assets in Unity): the states, tags and
    /// transitions the code names, with clip lengths of their own, and the game's state behaviours
    /// on them. A state is State(name, tag, clip length, then its transitions and behaviours); a
    /// transition reads "param>state" (on a trigger or a true bool), "!param>state" (on a false
    /// bool) or ">state" (when the clip ends). The first state is the default one.
    /// </summary>
    public static class Animators
    {
        static RuntimeAnimatorController Controller(string[] any, params AnimatorState[] states)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.states.AddRange(states);
            foreach (string spec in any)
            {
                controller.anyStateTransitions.Add(Transition(spec));
            }
            return controller;
        }

        static AnimatorState State(string name, string tag, float length, params object[] parts)
        {
            AnimatorState state = new AnimatorState { name = name, tag = tag, length = length };
            foreach (object part in parts)
            {
                if (part is string spec)
                {
                    state.transitions.Add(Transition(spec));
                }
                else
                {
                    state.behaviours.Add((StateMachineBehaviour)part);
                }
            }
            return state;
        }

        static AnimatorStateTransition Transition(string spec)
        {
            string[] parts = spec.Split('>');
            bool ifNot = parts[0].StartsWith("!");
            string parameter = parts[0].TrimStart('!');
            return new AnimatorStateTransition { destination = parts[1], parameter = parameter.Length > 0 ? parameter : null, ifNot = ifNot, hasExitTime = parameter.Length == 0 };
        }

        static string[] Any(params string[] specs)
        {
            return specs;
        }

        /// <summary>An animator on the object, handed its controller as the prefab's asset would.</summary>
        public static Animator Add(GameObject go, RuntimeAnimatorController controller, AnimatorUpdateMode mode = AnimatorUpdateMode.Normal)
        {
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            animator.updateMode = mode;
            return animator;
        }

        /// <summary>A zombie's puppet: walking (its pace set by the zombie's speed), attacking, shot and dead; the
        /// leaper leaps, lands and walks on; the boomer king enters, walks and flinches; the totem summoner
        /// powers up, idles and charges; the hand rises to its idle.</summary>
        public static RuntimeAnimatorController Zombie(Type control)
        {
            AnimatorState walk = State("walk", "walking", 1f, "Attacking>attack", new animSetSpeedToFinshOnTime());
            AnimatorState attack = State("attack", "attacking", 0.8f, "!Attacking>walk");
            AnimatorState shot = State("shot", "shot", 0.3f, ">walk");
            AnimatorState dead = State("dead", "dead", 1f);
            if (control == typeof(BoomerKingBossControl))
            {
                return Controller(Any("Hit>hit", "Attack>attack", "Death>dead"), State("idle", null, 1f, "Enter>enter"),
                    State("enter", null, 1.5f, ">walk"), State("walk", "walking", 1f), State("hit", "hit", 0.5f, ">walk"), attack, dead);
            }
            if (control == typeof(LeaperZombieControl))
            {
                walk.transitions.Add(Transition("Shot>shot"));
                return Controller(Any("Dead>dead"), State("idle", null, 1f, "Enter>leap"), State("leap", null, 1f, "Land>land", new LeaperAnimStateEnter()),
                    State("land", null, 0.4f, ">walk"), walk, attack, shot, dead);
            }
            if (control == typeof(TotemSummonerBossControl))
            {
                return Controller(Any(), State("idle", null, 1f, "Power>power_up", "Dead>dead"), State("power_up", null, 1f, ">power_idle"),
                    State("power_idle", null, 1f, "Charge>power_attack_anticipation", "!Power>idle", "Dead>dead"),
                    State("power_attack_anticipation", null, 1f, ">power_attack"), State("power_attack", null, 0.5f, ">power_idle"), dead);
            }
            if (control == typeof(HandControl))
            {
                return Controller(Any("Shot>shot", "Dead>dead"), State("hand_enter", null, 0.5f, ">hand_idle"), State("hand_idle", null, 1f),
                    State("shot", "shot", 0.3f, ">hand_idle"), dead);
            }
            return Controller(Any("Shot>shot", "CriticalShot>shot", "Dead>dead"), walk, attack, shot, dead);
        }

        /// <summary>The treasure zombie's puppet: it appears, idles, flinches when shot and leaves.</summary>
        public static RuntimeAnimatorController TreasureZombie()
        {
            return Controller(Any("Shot>shot", "Disappear>disappear", "Dead>dead"), State("treasure_zombie_appear", null, 0.5f, ">idle"),
                State("idle", null, 1f), State("shot", "shot", 0.3f, ">idle"), State("disappear", null, 0.5f), State("dead", null, 1f));
        }

        /// <summary>A survivor's puppet: its shooting and reloading states play their sounds.</summary>
        public static RuntimeAnimatorController Survivor()
        {
            return Controller(Any("shoot>shoot", "reload>reload", "flee>flee", "advance>advance", "idle>idle"), State("idle", null, 1f),
                State("shoot", null, 0.2f, ">idle", new SurvivorShootingAnimationStateSound()),
                State("reload", null, 1f, ">idle", new SurvivorReloadingAnimationStateSound()), State("flee", null, 1f), State("advance", null, 1f));
        }

        /// <summary>An air strike bomb: it falls on its start trigger and explodes as it leaves the falling state.</summary>
        public static RuntimeAnimatorController AirStrikeBomb()
        {
            return Controller(Any(), State("idle", null, 1f, "start>fall"), State("fall", null, 0.5f, ">explosion", new TriggerAirStrikeDamage()),
                State("explosion", null, 1f));
        }

        /// <summary>An ability popup: its intro plays, then its last state ends it.</summary>
        public static RuntimeAnimatorController AbilityPopup()
        {
            return Controller(Any(), State("intro", null, 1f, ">finished"), State("finished", null, 1f, new AnimationPopupFinished()));
        }

        /// <summary>A crate card's place (its "scale" child): at the start the card is readied; it moves into its
        /// place and reports it there; reset sends it back to the start.</summary>
        public static RuntimeAnimatorController CardPlace()
        {
            return Controller(Any("reset>start"), State("start", null, 0.5f, "move>move", new CardStart()),
                State("move", null, 0.5f, new CardPosition()));
        }

        /// <summary>A crate card's face: shown at its place, turned over on a tap, and revealed when the turn is done.</summary>
        public static RuntimeAnimatorController CardTurn()
        {
            return Controller(Any("reset>back"), State("back", null, 1f, "reveal>shown"), State("shown", null, 1f, "turn>turn"),
                State("turn", null, 0.5f, ">finish"), State("finish", null, 1f, new CardFinish()));
        }

        /// <summary>A crate card's new-survivor badge: it plays as the card turns and marks the card revealed.</summary>
        public static RuntimeAnimatorController CardBadge()
        {
            return Controller(Any(), State("hidden", null, 1f, "reset>reveal"), State("reveal", null, 1f, new CardReveal()));
        }

        /// <summary>The survivor book: it opens on its trigger, and leaving the opening state shows the page.</summary>
        public static RuntimeAnimatorController Book()
        {
            return Controller(Any("reset>closed"), State("closed", null, 1f, "open_book>open"), State("open", null, 0.5f, ">opened", new BookOpenAnimFinished()),
                State("opened", null, 1f));
        }
    }
}
