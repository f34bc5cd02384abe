/*
 * Flashes a zone sprite near the end of this object's work after it enters the closed-zone state.
 * It hides the zone and computes a threshold of (countZoneFlashing + 0.5) / WorkTime. It waits
 * until the remaining progress is at or below that threshold, then runs countZoneFlashing
 * fade-in/fade-out cycles of one second each and a final half-second fade back to the original
 * color. If WorkProgress runs 0 to 1 over WorkTime seconds, count 3 and WorkTime 10 give 0.35, so
 * flashing starts with 3.5 seconds left and ends with the work.
 */
using System.Collections;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;

using UnityEngine;

public class ZoneIndicator : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer zone;
    [SerializeField]
    private int countZoneFlashing;
    [SerializeField] 
    [StatesListSelector]
    private string stateNameClosedZone;

    private LevelObject _levelObject;
    
    private WorkComponent _workComponent;
    /// <summary>
    /// Color captured at Start; the fades run between clear and this color.
    /// </summary>
    private Color _colorStart;

    private float _timeWork;
    private int _index;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);

        _workComponent = GetComponent<WorkComponent>();
        _levelObject = GetComponent<LevelObject>();
        
        _colorStart = zone.color;
    }
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Only state changes of this object's own LevelObject are handled.
        if (levelObjectEvent.Target != _levelObject || levelObjectEvent.EventSubtype != LevelObjectEventType.CurrentStateChanged)
        {
            return;
        }
        
        if (levelObjectEvent.Target.CurrentStateName == stateNameClosedZone)
        {
            zone.color = Color.clear;
            _timeWork = (countZoneFlashing + 0.5f) / _workComponent.WorkTime;
            // Reset because FlashingZone increments it at the end of each cycle, and that ends the
            // loop in Flashing.
            _index = 0;
            Debug.LogError("Closed");
            // Re-entering the closed state restarts the sequence instead of running two at once.
            StopAllCoroutines();
            StartCoroutine(Flashing());
        }
    }

    private IEnumerator Flashing()
    {
        yield return new WaitUntil(()=> 1 - _workComponent.WorkProgress <= _timeWork);
        // Each pass waits for one full one-second cycle before checking the count again; with a
        // count of 0 only the final fade-in runs.
        while (_index < countZoneFlashing)
        {
            var coroutine = StartCoroutine(FlashingZone());
            yield return coroutine;
        }

        float time = 0;

        while (time < 0.5f)
        {
            time += Time.deltaTime;
            zone.color = Color.Lerp(Color.clear, _colorStart, time / 0.5f);
            yield return null;
        }
    }

    private IEnumerator FlashingZone()
    {
        float time = 0;

        while (time < 0.5f)
        {
            time += Time.deltaTime;
            zone.color = Color.Lerp(Color.clear, _colorStart, time / 0.5f);
            yield return null;
        }
        
        time = 0;

        while (time < 0.5f)
        {
            time += Time.deltaTime;
            zone.color = Color.Lerp(_colorStart, Color.clear, time / 0.5f);
            yield return null;
        }

        _index++;
    }
}
