// Stand-in for PlayMaker's PlayMakerFSM component: runs one Fsm on its GameObject; states and transitions are built in code by the host.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    // A copy made by Instantiate shares this reference at first; Fsm then gives the copy a machine of its own,
    // empty like the prefabs it is copied from (the host builds states in code only).
    private Fsm _fsm;

    public Fsm Fsm
    {
        get
        {
            if (_fsm == null || !ReferenceEquals(_fsm.Owner, this))
            {
                _fsm = new Fsm(this);
            }
            return _fsm;
        }
    }

    /// <summary>Every event this FSM took, in order (FINISHED included), whether or not a transition followed.</summary>
    public List<string> receivedEvents
    {
        get { return Fsm.ReceivedEvents; }
    }

    /// <summary>The current state's name; null before the start.</summary>
    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    /// <summary>Host control: adds a state; the first added is the start state.</summary>
    public void AddState(string name, params FsmStateAction[] actions)
    {
        Fsm.AddState(name, actions);
    }

    /// <summary>Host control: in state <paramref name="fromState"/>, the event leads to <paramref name="toState"/>.</summary>
    public void AddTransition(string fromState, string eventName, string toState)
    {
        Fsm.AddTransition(fromState, eventName, toState);
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    /// <summary>Sends the event to every enabled FSM on an active object.</summary>
    public static void BroadcastEvent(string eventName)
    {
        foreach (PlayMakerFSM fsm in FindObjectsOfType<PlayMakerFSM>())
        {
            fsm.SendEvent(eventName);
        }
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void OnDestroy()
    {
        if (_fsm != null && ReferenceEquals(_fsm.Owner, this))
        {
            _fsm.Stop();
        }
    }
}
