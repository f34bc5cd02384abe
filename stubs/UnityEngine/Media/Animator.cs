// Stand-in for UnityEngine (not the real engine): an Animator that keeps its parameters and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

        /// <summary>Stand-in only: the state name the last Play call named (null before any).</summary>
        public string LastPlayedState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LastPlayedState = stateName;
        }

        public void SetInteger(string name, int value) => _integers[name] = value;

        public int GetInteger(string name) => _integers.TryGetValue(name, out int value) ? value : 0;
    }
}
