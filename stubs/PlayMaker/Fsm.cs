// Stand-in for PlayMaker's Fsm: the state machine a PlayMakerFSM runs (states of actions, state-local event transitions).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>A named state: its actions and, per event name, the state it leads to.</summary>
    internal class FsmState
    {
        internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
        internal int enteredCount;
        internal bool finishedSent;

        internal FsmState(string name, FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
        }

        internal string Name { get; private set; }
        internal FsmStateAction[] Actions { get; private set; }
    }

    public class Fsm
    {
        /// <summary>The event a state raises when all its actions have finished.</summary>
        public const string FinishedEvent = "FINISHED";

        // States that finish at once can lead back to each other; one event follows at most this many transitions.
        private const int MaxTransitions = 100;

        private readonly List<FsmState> _states = new List<FsmState>();
        private readonly Queue<string> _pending = new Queue<string>();
        private FsmState _active;
        private bool _started;
        private bool _stopped;
        private bool _busy;

        internal Fsm(PlayMakerFSM owner)
        {
            Owner = owner;
            ReceivedEvents = new List<string>();
        }

        public PlayMakerFSM Owner { get; private set; }

        public GameObject GameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        /// <summary>The current state's name; null before the start and after the stop.</summary>
        public string ActiveStateName
        {
            get { return _active != null ? _active.Name : null; }
        }

        /// <summary>Every event the machine took, in order, FINISHED included, whether or not it led anywhere.</summary>
        public List<string> ReceivedEvents { get; private set; }

        private bool IsLive
        {
            get { return !_stopped && Owner != null && Owner.enabled && Owner.gameObject.activeInHierarchy; }
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                return GameObject;
            }
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        /// <summary>
        /// Follows the current state's transition for the event. Sent from an action, the transition
        /// waits until that action returns, and the state's later actions are not entered. A machine
        /// that has not started yet starts first; a disabled one ignores the event.
        /// </summary>
        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || !IsLive)
            {
                return;
            }
            Start();
            ReceivedEvents.Add(eventName);
            _pending.Enqueue(eventName);
            Run(null);
        }

        internal FsmState AddState(string name, FsmStateAction[] actions)
        {
            if (string.IsNullOrEmpty(name) || FindState(name) != null)
            {
                throw new ArgumentException("State name missing or already used: " + name);
            }
            foreach (FsmStateAction action in actions)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("actions", "State " + name + " has a null action");
                }
                action.Fsm = this;
            }
            var state = new FsmState(name, actions);
            _states.Add(state);
            return state;
        }

        internal void AddTransition(string fromState, string eventName, string toState)
        {
            FsmState from = FindState(fromState);
            if (from == null || FindState(toState) == null || string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentException("Unknown state or empty event in " + fromState + " -" + eventName + "-> " + toState);
            }
            from.transitions[eventName] = toState;
        }

        /// <summary>Enters the first added state, once.</summary>
        internal void Start()
        {
            if (_started || !IsLive)
            {
                return;
            }
            _started = true;
            if (_states.Count > 0)
            {
                Run(() => Enter(_states[0]));
            }
        }

        /// <summary>One frame: the current state's unfinished actions get OnUpdate.</summary>
        internal void Update()
        {
            if (!IsLive)
            {
                return;
            }
            Start();
            if (_active == null)
            {
                return;
            }
            Run(() =>
            {
                FsmState state = _active;
                for (int i = 0; i < state.enteredCount; i++)
                {
                    if (!state.Actions[i].Finished)
                    {
                        state.Actions[i].OnUpdate();
                        if (IsLeaving())
                        {
                            return;
                        }
                    }
                }
                CheckFinished(state);
            });
        }

        /// <summary>Leaves the current state for good (OnExit on its entered actions).</summary>
        internal void Stop()
        {
            bool outer = !_busy;
            _busy = true;
            try
            {
                _stopped = true;
                Exit();
                _pending.Clear();
            }
            finally
            {
                if (outer)
                {
                    _busy = false;
                }
            }
        }


        /// <summary>
        /// Runs the body with events queued, then, outside any other run, follows the queued events'
        /// transitions in order.
        /// </summary>
        private void Run(Action body)
        {
            bool outer = !_busy;
            _busy = true;
            try
            {
                if (body != null)
                {
                    body();
                }
                if (!outer)
                {
                    return;
                }
                int transitions = 0;
                while (_pending.Count > 0 && IsLive)
                {
                    string eventName = _pending.Dequeue();
                    string target;
                    if (_active == null || !_active.transitions.TryGetValue(eventName, out target))
                    {
                        continue;
                    }
                    if (++transitions > MaxTransitions)
                    {
                        Debug.LogError("PlayMakerFSM on " + GameObject.name + ": more than " + MaxTransitions
                            + " transitions in a row, stopped in state " + _active.Name);
                        break;
                    }
                    Exit();
                    Enter(FindState(target));
                }
                _pending.Clear();
            }
            finally
            {
                if (outer)
                {
                    _busy = false;
                }
            }
        }

        private void Enter(FsmState state)
        {
            _active = state;
            state.enteredCount = 0;
            state.finishedSent = false;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Finished = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                state.enteredCount++;
                action.OnEnter();
                if (IsLeaving())
                {
                    return;
                }
            }
            CheckFinished(state);
        }

        private void Exit()
        {
            FsmState state = _active;
            _active = null;
            if (state == null)
            {
                return;
            }
            for (int i = 0; i < state.enteredCount; i++)
            {
                state.Actions[i].OnExit();
            }
            state.enteredCount = 0;
        }

        /// <summary>Raises FINISHED once per entry, when every action of the still-current state has finished.</summary>
        private void CheckFinished(FsmState state)
        {
            if (state != _active || state.finishedSent || state.enteredCount < state.Actions.Length)
            {
                return;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                if (!action.Finished)
                {
                    return;
                }
            }
            state.finishedSent = true;
            ReceivedEvents.Add(FinishedEvent);
            _pending.Enqueue(FinishedEvent);
        }

        /// <summary>True when a queued event has a transition out of the current state.</summary>
        private bool IsLeaving()
        {
            if (_active == null)
            {
                return true;
            }
            foreach (string eventName in _pending)
            {
                if (_active.transitions.ContainsKey(eventName))
                {
                    return true;
                }
            }
            return false;
        }

        private FsmState FindState(string name)
        {
            return _states.Find(s => s.Name == name);
        }
    }
}
