// Stand-in for Unity's Animator: a small state machine that the host describes per object, as the
// missing animator controllers would (its states, which trigger leads where, the message a state
// sends to its object's scripts once entered: the animation events, and an optional state that
// follows on its own). Play jumps to a state; nothing is in transition. Triggers are consumed at
// the animator's update, after Update; an unused trigger is dropped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        internal class State
        {
            public string name;
            public string message;
            public string then;
        }

        [Serializable]
        internal class Transition
        {
            public string from;
            public string trigger;
            public string to;
        }

        [SerializeField]
        internal List<State> m_States = new List<State>();
        [SerializeField]
        internal List<Transition> m_Transitions = new List<Transition>();
        private string m_Current;
        private bool m_Pending;
        private List<string> m_Triggers = new List<string>();

        // Host-facing: a state (the first one is the default), with the message it sends once
        // entered and the state that follows it on its own.
        public Animator AddState(string name, string message = null, string then = null)
        {
            m_States.Add(new State { name = name, message = message, then = then });
            return this;
        }

        // Host-facing: trigger leads from a state ("*": from any state) to another.
        public Animator AddTransition(string from, string trigger, string to)
        {
            m_Transitions.Add(new Transition { from = from, trigger = trigger, to = to });
            return this;
        }

        public string currentState
        {
            get { return m_Current; }
        }

        internal override void OnActivated()
        {
            m_Triggers.Clear();
            m_Current = null;
            if (m_States.Count > 0)
                Enter(m_States[0].name);
        }

        private void Enter(string state)
        {
            m_Current = state;
            m_Pending = true;
        }

        public void Play(string stateName)
        {
            Enter(stateName);
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_Current };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        internal static void UpdateAll()
        {
            foreach (Animator a in Engine.AllSceneObjects().SelectMany(go => go.GetComponents<Animator>()).ToArray())
                if (a.isActiveAndEnabled && !a.m_Destroyed)
                    a.UpdateState();
        }

        private void UpdateState()
        {
            State state = m_States.FirstOrDefault(s => s.name == m_Current);
            if (!m_Pending && state != null && !string.IsNullOrEmpty(state.then))
                Enter(state.then);
            foreach (string trigger in m_Triggers.ToArray())
            {
                Transition t = m_Transitions.FirstOrDefault(x => x.trigger == trigger && (x.from == m_Current || x.from == "*"));
                if (t != null)
                    Enter(t.to);
            }
            m_Triggers.Clear();
            if (!m_Pending)
                return;
            m_Pending = false;
            state = m_States.FirstOrDefault(s => s.name == m_Current);
            if (state != null && !string.IsNullOrEmpty(state.message))
                SendMessage(state.message);
        }
    }
}
