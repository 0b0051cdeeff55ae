/*
 * An abstract finite-state-machine state that keeps its own table from transitions to target state
 * IDs. FSMSystem reads that table through GetNextState and calls the virtual enter, exit and
 * update hooks, which subclasses override. Subclasses set stateID, which ID exposes.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class FSMState
{
    // Method

    protected FSMState()
    {
    }

    public void AddTransition(Transition a_trans, StateID a_ID)
    {
        // A transition can lead to only one target; a second add for the same transition is logged
        // and ignored, and the first target stays.
        if (map.ContainsKey(a_trans))
        {
            Debug.LogError("FSMState ERROR: State " + stateID.ToString() + " already has transition " + a_trans.ToString() +
               "Impossible to assign to another state");

            // already added so...
            return;
        }

        map.Add(a_trans, a_ID);
    }

    public void DeleteTransition(Transition a_trans)
    {
        if (map.ContainsKey(a_trans))
        {
            map.Remove(a_trans);
            return;
        }

        Debug.LogError("FSMState ERROR: Transition " + a_trans.ToString() + " passed to " + stateID.ToString() +
           " was not on the state's transition list");
    }

    public StateID GetNextState(Transition a_trans)
    {
        if (map.ContainsKey(a_trans))
            return map[a_trans];

        // A transition this state does not hold gives StateID.none instead of an error, and
        // FSMSystem.DoTransition then finds no matching state and does nothing.
        return StateID.none;
    }

    public virtual void DoOnEnterState()
    {
    }

    public virtual void DoOnExitState()
    {
    }

    public virtual void DoUpdateState(GameObject a_gameObject)
    {
    }

    // Implement

    protected StateID stateID;

    /// <summary>
    /// StateID and Transition define no equality of their own, so keys match only when they are the
    /// same instance.
    /// </summary>
    protected Dictionary<Transition, StateID> map = new Dictionary<Transition, StateID>();

    public StateID ID { get { return stateID; } }
}
