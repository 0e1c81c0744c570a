// Stand-in for Unity's Animator (UnityEngine): keeps its parameters (integers and triggers) and the state last played by
// name; every state plays for one second of game time, so normalizedTime runs from 0 past 1. Nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const float StateLength = 1f;

        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private string m_StateName = string.Empty;
        private float m_StateStartTime;

        public string currentStateName
        {
            get { return m_StateName; }
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        public bool GetBool(string name)
        {
            return m_Triggers.Contains(name);
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public int GetInteger(string name)
        {
            return m_Integers.TryGetValue(name, out int value) ? value : 0;
        }

        public void Play(string stateName)
        {
            m_StateName = stateName;
            m_StateStartTime = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_StateName, StateLength, (Time.time - m_StateStartTime) / StateLength);
        }

        private void OnEnable()
        {
            m_StateStartTime = Time.time;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        public AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_Name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }
}
