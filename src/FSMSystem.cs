/*
 * Keeps a list of states and tracks one current state. The first state added becomes current and
 * is entered at once. DoTransition asks the current state for the target of a transition, looks
 * that target up by ID, then runs exit on the old state and enter on the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FSMSystem
{
    // Method

    public FSMSystem()
    {
        states = new List<FSMState>();
    }

    public void AddState(FSMState a_state)
    {
        // Only the first added state becomes current; later additions never change the current
        // state.
        if (states.Count == 0)
        {
            states.Add(a_state);
            currentState = a_state;
            currentStateID = a_state.ID;

            currentState.DoOnEnterState();
        }
        else
        {
            states.Add(a_state);
        }
    }

    public void DeleteState(StateID a_ID)
    {
        // If no state has this ID, FindState returns null and Remove finds nothing to remove, so
        // the call does nothing; removing the current state leaves currentState pointing at it.
        FSMState l_state = FindState(a_ID);
        states.Remove(l_state);
    }

    public bool ContainsState(StateID a_ID)
    {
        foreach (FSMState state in states)
        {
            if (state.ID == a_ID)
                return true;
        }
        return false;
    }

    public FSMState FindState(StateID a_ID)
    {
        for (int i = 0; i < states.Count; i++)
        {
            FSMState state = states[i];
            if (state.ID == a_ID)
                return state;
        }

        return null;
    }

    public void DoTransition(Transition trans)
    {
        StateID id = currentState.GetNextState(trans);
        FSMState nextState = FindState(id);
        // If the current state lacks the transition, or its target was never added, nothing
        // changes and no hooks run.
        if (nextState == null)
            return;
        currentStateID = id;

        currentState.DoOnExitState();
        currentState = nextState;
        currentState.DoOnEnterState();
    }

    // Implement

    private List<FSMState> states;

    private StateID currentStateID;
    public StateID CurrentStateID { get { return currentStateID; } }

    private FSMState currentState;
    /// <summary>
    /// Assigning CurrentState directly neither updates CurrentStateID nor calls any enter or exit
    /// hook.
    /// </summary>
    public FSMState CurrentState { get { return currentState; } set { currentState = value; } }
}
