using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// A list of state names of a level object.
    /// </summary>
    [Serializable]
    public class LevelObjectStatesList
    {
        [SerializeField] private List<string> _states = new List<string>();

        public bool Contains(string stateName) => _states.Contains(stateName);
    }

    /// <summary>
    /// Marks a state name (or a list of them) to be picked from the object's states in the editor.
    /// </summary>
    public class StatesListSelectorAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// Gives the animator whose states a level object's states name.
    /// </summary>
    public interface IAnimatorProvider
    {
        Animator GetAnimator();
    }
}
