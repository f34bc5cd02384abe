/*
 * Creates one hidden copy of the arrow prefab under this object and, on each request, moves it to
 * a world position and restarts its animation.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ArrowPositionShotToGizborn : SceneSingleton<ArrowPositionShotToGizborn>
{
    [SerializeField] private ArrowGizborn arrow;

    private ArrowGizborn _arrow;

    protected override void Init()
    {
        _arrow = Instantiate(arrow, transform);
        _arrow.gameObject.SetActive(false);
    }

    public void SetArrowPosition(Vector3 positionWorld)
    {
        // Activated before StartAnimation because Unity cannot start coroutines on an inactive
        // object.
        _arrow.gameObject.SetActive(true);
        _arrow.transform.position = positionWorld;

        _arrow.StartAnimation();
    }
}
