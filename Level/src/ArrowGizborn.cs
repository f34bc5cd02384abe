using System.Collections;
using UnityEngine;

public class ArrowGizborn : MonoBehaviour
{
    [SerializeField] private float timeLive;

    /// <summary>
    /// Scale is set after starting the coroutine; both apply before the next frame is drawn. An
    /// animation still running is stopped first, so it cannot hide the arrow early.
    /// </summary>
    public void StartAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(AnimationArrow());
        transform.localScale = new Vector3(2, 2, 2);
    }

    /// <summary>
    /// Moves up 25 units over timeLive seconds, back down 25 over the same time, then hides.
    /// </summary>
    private IEnumerator AnimationArrow()
    {
        float time = 0;
        var startPosition = transform.position;
        Vector3 lastPosition = new Vector3(startPosition.x, startPosition.y + 25);
        
        while (time < timeLive)
        {
            time += Time.deltaTime;
            // LerpUnclamped lets the last frame overshoot slightly when time passes timeLive.
            transform.position = Vector3.LerpUnclamped(startPosition, lastPosition, time / timeLive);
            yield return null;
        }

        time = 0;
        startPosition = transform.position;
        lastPosition = new Vector3(startPosition.x, startPosition.y - 25);

        while (time < timeLive)
        {
            time += Time.deltaTime;
            transform.position = Vector3.LerpUnclamped(startPosition, lastPosition, time / timeLive);
            yield return null;
        }
        
        gameObject.SetActive(false);
    }
}
