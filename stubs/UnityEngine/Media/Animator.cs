// Stand-in for UnityEngine (not the real engine): an Animator that keeps its parameters and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Stand-in only: the state name the last Play call named (null before any).</summary>
        public string LastPlayedState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LastPlayedState = stateName;
        }

        public void SetInteger(string name, int value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetTrigger(string name) => _parameters[name] = true;
        public int GetInteger(string name) => Get(name, 0);
        public float GetFloat(string name) => Get(name, 0f);
        public bool GetBool(string name) => Get(name, false);

        private T Get<T>(string name, T fallback) => _parameters.TryGetValue(name, out var value) && value is T t ? t : fallback;
    }
}
