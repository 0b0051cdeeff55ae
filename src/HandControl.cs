/*
 * Hand variant of the zombie controller, built as a six-state machine: init, entering, idle, shot,
 * hit by explosion and dead. Shot and HitByExplosion act only when the current state has a
 * transition for that trigger. Before moving, they store the bullet or explosion on the target
 * state object. The machine starts by running the init state's entry, whose end requests entering.
 * A dead hand can only go back to entering.
 */
using UnityEngine;
using ZombieFSM;
using HandFSM;

public class HandControl : ZombieControl
{
    protected override void DisableViewListeners()
    {
        base.DisableViewListeners();
    }

    protected override void InitViewListeners()
    {
        base.InitViewListeners();
    }

    public override void Shot(IBullet a_bullet)
    {
        // GetNextState gives StateID.none when the current state has no such transition. Init and
        // dead register no K_HAND_SHOT, so shots are ignored there. Entering has no
        // K_HAND_HITBYEXPLOSION, so explosions are ignored during entry.
        if (m_fsm.CurrentState.GetNextState(HandTransition.K_HAND_SHOT) != StateID.none)
        {
            // The bullet is stored before DoTransition so it is already on the shot state when
            // that state is entered.
            m_shotState.Bullet = a_bullet;
            m_fsm.DoTransition(HandTransition.K_HAND_SHOT);
        }
    }

    public override void HitByExplosion(IExplosion a_explosion)
    {
        if (m_fsm.CurrentState.GetNextState(HandTransition.K_HAND_HITBYEXPLOSION) != StateID.none)
        {
            m_hitByExplosionState.Explosion = a_explosion;
            m_fsm.DoTransition(HandTransition.K_HAND_HITBYEXPLOSION);
        }
    }

    protected override void InitFSM()
    {
        // Passed to the enter state's constructor.
        Vector3 target = new Vector3(-12f, 0f, 0f);

        m_initState = new HandInitState(gameObject, m_data);
        m_initState.AddTransition(HandTransition.K_HAND_ENTER, HandStateID.K_HAND_ENTERING);

        HandEnterState enterState = new HandEnterState(gameObject, target, m_data);
        enterState.AddTransition(HandTransition.K_HAND_IDLE, HandStateID.K_HAND_IDLING);
        enterState.AddTransition(HandTransition.K_HAND_SHOT, HandStateID.K_HAND_SHOT);

        HandIdleState idleState = new HandIdleState(gameObject, m_data);
        idleState.AddTransition(HandTransition.K_HAND_SHOT, HandStateID.K_HAND_SHOT);
        idleState.AddTransition(HandTransition.K_HAND_HITBYEXPLOSION, HandStateID.K_HAND_HITBYEXPLOSION);
        idleState.AddTransition(HandTransition.K_HAND_KILL, HandStateID.K_HAND_DEAD);

        m_shotState = new HandShotState(gameObject, m_data);
        // A shot while already in the shot state transitions back into it, so each new bullet
        // re-runs the shot state's entry.
        m_shotState.AddTransition(HandTransition.K_HAND_SHOT, HandStateID.K_HAND_SHOT);
        m_shotState.AddTransition(HandTransition.K_HAND_HITBYEXPLOSION, HandStateID.K_HAND_HITBYEXPLOSION);
        m_shotState.AddTransition(HandTransition.K_HAND_IDLE, HandStateID.K_HAND_IDLING);
        m_shotState.AddTransition(HandTransition.K_HAND_KILL, HandStateID.K_HAND_DEAD);

        m_hitByExplosionState = new HandHitByExplosionState(gameObject, m_data);
        m_hitByExplosionState.AddTransition(HandTransition.K_HAND_SHOT, HandStateID.K_HAND_SHOT);
        m_hitByExplosionState.AddTransition(HandTransition.K_HAND_IDLE, HandStateID.K_HAND_IDLING);
        m_hitByExplosionState.AddTransition(HandTransition.K_HAND_KILL, HandStateID.K_HAND_DEAD);

        HandDeadState deadState = new HandDeadState(gameObject);
        deadState.AddTransition(HandTransition.K_HAND_ENTER, HandStateID.K_HAND_ENTERING);

        m_fsm = new FSMSystem();
        m_fsm.AddState(m_initState);
        m_fsm.AddState(enterState);
        m_fsm.AddState(idleState);
        m_fsm.AddState(m_shotState);
        m_fsm.AddState(m_hitByExplosionState);
        m_fsm.AddState(deadState);

        // The initial state's entry is run directly here. HandInitState.EndInit then requests
        // K_HAND_ENTER.
        m_fsm.CurrentState = m_initState;
        m_fsm.CurrentState.DoOnEnterState();
    }
}
