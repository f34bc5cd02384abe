/*
 * Reacts to level-object events by checking the target's new state against the selected state
 * list. On a match it puts every trebuchet target into its caught state and raises the shared
 * shoot handler once per target.
 */
using System;
using System.Linq;
using Level.Gizborn;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CatapultaEpics_lvl_18_Gizborn : BaseGizborn
{
    [SerializeField] [StatesListSelector] private LevelObjectStatesList statesActions;

    protected override void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // The base handler runs first, so its work on the event comes before the state check here.
        base.OnLevelObjectEvent(levelObjectEvent);
        
        if (statesActions.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            for (int i = 0; i < _listTrabushetTarget.Count; i++)
            {
                _listTrabushetTarget[i].SelectStateCatched();
                BaseGizborn.GizbornShootHandler?.Invoke();
            }
        }
    }
    protected override void FindTarget<T>()
    {
        base.FindTarget<WallEpics_lvl_18_Target>();
    }
}
