using DG.Tweening;
using Belmera.Game.LevelObject;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bees : MonoBehaviour
{
    [SerializeField] private float duration = 1f;
    [SerializeField] private string runState = "Run";
    [SerializeField] private GameObject sheriff;
    [SerializeField] private GameObject finish;
    private Sequence sequence; 

    /// <summary>
    /// Each enable starts a new flight toward the sheriff's position as it is at that moment.
    /// </summary>
    private void OnEnable()
    {
        sequence = DOTween.Sequence();
        sequence.Append(this.transform.DOMove(sheriff.transform.position, duration));
        StartCoroutine(SheriffMove());
    }

    private IEnumerator SheriffMove()
    {
        // Halfway through the flight the sheriff starts running.
        yield return new WaitForSeconds(duration / 2f);
        sheriff.GetComponent<LevelObject>().CurrentStateName = runState;
        if (sequence.IsPlaying())
        {
            // The first flight is killed if still playing; the finish leg, which takes three times
            // as long, then flies on a new sequence.
            sequence.Kill();
        }
        sequence = DOTween.Sequence().Append(this.transform.DOMove(finish.transform.position, 3 * duration));
    }
}
