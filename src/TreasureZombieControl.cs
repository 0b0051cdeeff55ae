/*
 * Runs a treasure zombie's behaviour through a finite-state machine and connects its data events
 * to its view. Awake builds six states, each with the transitions it allows. Init loads properties
 * into the shared data, readies the view and returns the machine to the init state. Update ticks
 * the current state only while gameplay is not paused. View listeners are attached on enable and
 * detached on disable.
 */
using UnityEngine;
using MsgPack;

using TreasureZombieFSM;

public class TreasureZombieControl : MonoBehaviour
{
    private FSMSystem m_fsm; 
    private ShotState m_shotState;
    private InitState m_initState;

    public TreasureZombieData m_data = new TreasureZombieData();

    public void SetTransition(Transition a_trans)
    {
        m_fsm.DoTransition(a_trans);
    }

    void Awake()
    {
        InitFSM();
    }

    void OnEnable()
    {
        InitViewListeners();
    }

    void OnDisable()
    {
        DisableViewListeners();
    }

    void OnDestroy()
    {
        m_shotState = null;
        m_initState = null;

        m_fsm = null;
        m_data = null;
    }

    public void Init(MessagePackObjectDictionary a_properties)
    {
        m_data.Init(a_properties);

        TreasureZombieView t_view = GetComponent<TreasureZombieView>();
        t_view.Init();

        // m_initState is null only after OnDestroy, so on a live zombie each Init restarts from
        // the init state, whatever state was current.
        if (m_initState != null)
        {
            m_fsm.CurrentState = m_initState;
        }
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    private void InitViewListeners()
    {
        TreasureZombieView t_view = GetComponent<TreasureZombieView>();
        // These handlers mirror the removals in DisableViewListeners, so repeated enable and
        // disable cycles leave one subscription per event rather than stacking them.
        m_data.m_health.OnHealthChange += t_view.UpdateHealthUI;
        m_data.m_health.OnShot += t_view.OnShot;
        m_data.m_health.OnDead += t_view.OnDeath;
        m_data.OnHide += t_view.OnHide;
        m_data.OnAppear += t_view.OnAppear;
    }

    private void DisableViewListeners()
    {
        TreasureZombieView t_view = GetComponent<TreasureZombieView>();
        m_data.m_health.OnHealthChange -= t_view.UpdateHealthUI;
        m_data.m_health.OnShot -= t_view.OnShot;
        m_data.m_health.OnDead -= t_view.OnDeath;
        m_data.OnHide -= t_view.OnHide;
        m_data.OnAppear -= t_view.OnAppear;
    }

    public void Shot(IBullet a_bullet)
    {   
        // A result of StateID.none means the current state has no shot transition (for example
        // hidden or dead), so the bullet is ignored. The bullet is stored before the transition so
        // it is already set when the shot state becomes current.
        if(m_fsm.CurrentState.GetNextState(TreasureZombieTransition.K_SHOT) != StateID.none)
        {
            m_shotState.Bullet = a_bullet;
            m_fsm.DoTransition(TreasureZombieTransition.K_SHOT);
        }
    }

    void Update()
    {
        if (!GameplayStateManager.Instance.Paused)
        {
            m_fsm.CurrentState.DoUpdateState(this.gameObject);
        }
    }

    private void InitFSM()
    {
        m_initState = new InitState(this.gameObject, m_data);
        m_initState.AddTransition(TreasureZombieTransition.K_WAIT, TreasureZombieStateID.K_INIT_WAIT);
        
        InitWaitState t_initWaitState = new InitWaitState(this.gameObject, m_data);
        t_initWaitState.AddTransition(TreasureZombieTransition.K_DISAPPEAR, TreasureZombieStateID.K_HIDDEN);

        HiddenState t_hiddenState = new HiddenState(this.gameObject, m_data);
        t_hiddenState.AddTransition(TreasureZombieTransition.K_APPEAR, TreasureZombieStateID.K_VISIBLE);

        VisibleState t_appearedState = new VisibleState(this.gameObject, m_data);
        t_appearedState.AddTransition(TreasureZombieTransition.K_DISAPPEAR, TreasureZombieStateID.K_HIDDEN);
        t_appearedState.AddTransition(TreasureZombieTransition.K_SHOT, TreasureZombieStateID.K_SHOT);

        m_shotState = new ShotState(this.gameObject, m_data);
        // Shot leads back to the shot state, so a further hit while already shot is accepted.
        m_shotState.AddTransition(TreasureZombieTransition.K_SHOT, TreasureZombieStateID.K_SHOT);
        m_shotState.AddTransition(TreasureZombieTransition.K_RETURN, TreasureZombieStateID.K_VISIBLE);
        m_shotState.AddTransition(TreasureZombieTransition.K_KILL, TreasureZombieStateID.K_DEAD);

        // The dead state gets no transitions, so the machine stays in it until Init resets it.
        DeadState t_deadState = new DeadState(this.gameObject, m_data);

        m_fsm = new FSMSystem();
        m_fsm.AddState(m_initState);
        m_fsm.AddState(t_initWaitState);
        m_fsm.AddState(t_hiddenState);
        m_fsm.AddState(t_appearedState);
        m_fsm.AddState(m_shotState);
        m_fsm.AddState(t_deadState);
    }
}
