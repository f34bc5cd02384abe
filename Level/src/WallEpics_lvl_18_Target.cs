/*
 * Target type that CatapultaEpics_lvl_18_Gizborn searches for; each level object event runs the
 * base handling first, then compares the event target's current state with a configured list.
 */
using Level.Gizborn;
using Belmera.Game.LevelObject;
using UnityEngine;

public class WallEpics_lvl_18_Target : BaseGizbornTarget
{
    [SerializeField] [StatesListSelector] private LevelObjectStatesList statesActions;

    protected override void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        base.OnLevelObjectEvent(levelObjectEvent);

        // Matching states are checked but no action follows yet.
        if (statesActions.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            
        }
    }
}
