/*
 * Plays animator clips that match a level object's state. It keeps the Animator reported by
 * RenderedUnit's render-complete event whose text equals the Gizborn animator's. On each
 * CurrentStateChanged event for the configured level object, it then plays every paired clip whose
 * state name equals the new state. Both subscriptions are added in Start and removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class GizbornAnimations : MonoBehaviour
{
    private Animator gizbornAnimator;
    [SerializeField] private LevelObject levelObject;
    [SerializeField] private List<AnimationsStates> pairs;
    private List<AnimationsStates> Pairs { get => pairs; set => pairs = value; }

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        RenderedUnit.RenderUnitCompleteHandler += RenderUnitCompltete;
    }

    private void RenderUnitCompltete(Animator animator)
    {
        // Animator.ToString yields "name (UnityEngine.Animator)", so this matches an Animator on
        // an object named Gizborn.
        if (animator.ToString() == "Gizborn (UnityEngine.Animator)")
        {
            gizbornAnimator = animator;
        }
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged)
        {
            foreach (var pair in pairs)
            {
                // State changes that arrive before the animator is captured play nothing and are
                // not replayed later.
                if (levelObject.CurrentStateName == pair.state && gizbornAnimator != null)
                {
                    // Play is given the clip's name, so the Animator needs a state with that same
                    // name.
                    gizbornAnimator.Play(pair.animationClip.name);
                }
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        RenderedUnit.RenderUnitCompleteHandler -= RenderUnitCompltete;
    }
}
