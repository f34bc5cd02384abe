/*
 * Keeps a snapshot of every BaseGizbornTarget in the scene. When this object's LevelObject changes
 * into the check-target state, it narrows that snapshot to the targets that are not busy. The
 * snapshot is taken in Start and rebuilt on every instance whenever the static OnUpdateTargets is
 * invoked. Level object events arrive through the scene EventManager, and both subscriptions are
 * removed in OnDestroy. Subclasses read _listTrabushetTarget and use ReturnStateGizborn to move
 * the object into stateReturn.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Level.Gizborn
{
    public class BaseGizborn : MonoBehaviour
    {
        public static Action GizbornShootHandler;
        /// <summary>
        /// Static, so a single invocation reaches every live instance, because each one adds
        /// RescanTargets in Start and removes it in OnDestroy.
        /// </summary>
        public static Action OnUpdateTargets;
        [SerializeField] [StatesListSelector] protected string stateFireHeroes;
        [SerializeField] [StatesListSelector] protected string stateCheckTarget;
        [SerializeField] [StatesListSelector] private string stateReturn;
        /// <summary>
        /// Whenever the object's current state name is in this list, the danger sign is switched
        /// off.
        /// </summary>
        [SerializeField] [StatesListSelector] private LevelObjectStatesList stateClosedDanger;
        [SerializeField] protected GameObject dangerSigh;

        protected BaseGizbornTarget[] _arrayHeroes;
        protected List<BaseGizbornTarget> _listTrabushetTarget;
        LevelObject _levelObject;

        protected virtual void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            OnUpdateTargets += RescanTargets;
            _levelObject = GetComponent<LevelObject>();
            _listTrabushetTarget = new List<BaseGizbornTarget>();
            FindTarget<BaseGizbornTarget>();

        }
        
        protected virtual void OnDestroy()
        {
            // The null-conditional call lets teardown go on when the event manager is already
            // gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            OnUpdateTargets -= RescanTargets;
        }

        protected virtual void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Every instance receives every LevelObjectEvent, so events about other objects are
            // dropped here.
            if (levelObjectEvent.Target != _levelObject)
            {
                return;
            }

            // Checked for every event subtype, not only for state changes.
            if( stateClosedDanger.Contains(levelObjectEvent.Target.CurrentStateName))
            {
                dangerSigh.SetActive(false);
            }

            // Entering the check state picks the targets that are not busy now.
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target.CurrentStateName == stateCheckTarget)
            {
                CalculateListTargets();
            }
        }

        /// <summary>
        /// Each call replaces _arrayHeroes with a new array. Targets created later show up only
        /// after the next rescan.
        /// </summary>
        protected virtual void FindTarget<T>() where T : BaseGizbornTarget
        {
            var result = FindObjectsOfType<T>();
            _arrayHeroes = new BaseGizbornTarget[result.Length];
            for (int i = 0; i < _arrayHeroes.Length; i++)
            {
                _arrayHeroes[i] = result[i];
            }
            
        }

        protected void ReturnStateGizborn()
        {
            _levelObject.CurrentStateName = stateReturn;
        }

        protected void CalculateListTargets()
        {
            _listTrabushetTarget.Clear();
            _listTrabushetTarget.AddRange(_arrayHeroes);
            // The loop runs backwards so that RemoveAt never shifts an entry that has not been
            // checked yet. For example, with three targets where only index 1 is busy, index 2 is
            // kept, index 1 is removed, then index 0 is checked.
            for (int i = _listTrabushetTarget.Count - 1; i >= 0; i--)
            {
                if (_listTrabushetTarget[i].IsCalculateBusy())
                {
                    _listTrabushetTarget.RemoveAt(i);
                }
            }
        }

        void RescanTargets()
        {
            FindTarget<BaseGizbornTarget>();
        }
    }
}
