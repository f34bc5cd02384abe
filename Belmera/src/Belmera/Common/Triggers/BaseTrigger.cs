using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// A trigger asset; each handler it gives counts on its own.
    /// </summary>
    public abstract class BaseTrigger : ScriptableObject
    {
        public abstract ITriggerHandler GetHandler();
    }
}
