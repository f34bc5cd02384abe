/*
 * Moves this level object to a configured state when Porridge signals the first hero spawn. It
 * reacts only if its Start subscribes before that signal fires.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class NannyQuitPreIdle : MonoBehaviour
{
    [SerializeField]
    private string stateAfterQuitPreIdle;

    private void Start()
    {
        Porridge.HeroSpawnHandler += QuitPreIdle;
    }

    private void QuitPreIdle()
    {
        GetComponent<LevelObject>().CurrentStateName = stateAfterQuitPreIdle;
    }
    
    private void OnDestroy()
    {
        Porridge.HeroSpawnHandler -= QuitPreIdle;
    }
}
