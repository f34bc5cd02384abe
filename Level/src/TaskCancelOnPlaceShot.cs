/*
 * Cancels this object's current work task whenever a Gizborn shot is raised. It then sends the
 * Robin-tagged object back toward base if that object is in its special action.
 */
using Level.Gizborn;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class TaskCancelOnPlaceShot : MonoBehaviour
{
    private void Start()
    {
        BaseGizborn.GizbornShootHandler += OnGizbornShot;
    }

    private void OnGizbornShot()
    {
        var workComponent = GetComponent<WorkComponent>();
        if (workComponent == null)
        {
            return;
        }

        var task = workComponent.CurrentTask;
        if (task == null)
        {
            return;
        }

        SceneSingleton<TaskManager>.Instance.CancelTask(task);
        // Robin is redirected only when a task was cancelled, because the early returns above
        // leave the method first.
        var robin = GameObject.FindGameObjectWithTag("Robin").GetComponent<LevelObject>();
        if (robin!= null)
        {
            if (robin.CurrentStateName == "SpecialAction")
            {
                robin.CurrentStateName = "RunToBase";
            }
        }
    }

    private void OnDestroy()
    {
        // The shot event is static, so without this removal it would keep calling into the
        // destroyed component.
        BaseGizborn.GizbornShootHandler -= OnGizbornShot;
    }
}
