/*
 * Test helpers that assemble a scene from code. Each builder returns its target, so calls nest, as
 * in Active(Add<T>(Inactive(name), ...)). BuildLevel chains these into an event manager, a level
 * holding a LevelConfig, and a task manager.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using GameLevel = Belmera.Game.Level.Level;

/// <summary>
/// Builds model scenes as a scene file would: objects inactive, fields set by name, then activated.
/// </summary>
internal static class ModelScene
{
    /// <summary>
    /// Reads fields as name, value pairs: Set(x, "_a", 1, "_b", 2) sets _a, then _b. A name that is
    /// not a string fails the cast, and an odd count reads past the end of the array.
    /// </summary>
    public static T Set<T>(T target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            Host.SetField(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return Set(asset, fields);
    }

    public static GameObject Inactive(string name, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    public static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    public static T Active<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>
    /// Event manager, level (with the start resources) and task manager.
    /// </summary>
    public static GameLevel BuildLevel(params ResourceValue[] startResources)
    {
        Active(Add<EventManager>(Inactive("Events")));
        // The start resources are copied into a new list for the config's _startResources; passing
        // no arguments gives an empty list.
        var config = Asset<LevelConfig>("Config", "_startResources", new List<ResourceValue>(startResources));
        var level = Active(Add<GameLevel>(Inactive("Level"), "_levelConfig", config));
        Active(Add<TaskManager>(Inactive("Tasks")));
        return level;
    }

    public static T Point<T>(string name, float x, float y) where T : NavGraphPoint => Active(Add<T>(Inactive(name, x, y)));

    /// <summary>
    /// The edge's object is named from its two points, for example A-B.
    /// </summary>
    public static NavGraphEdge Edge(NavGraphPoint a, NavGraphPoint b) => Active(Add<NavGraphEdge>(Inactive(a.name + "-" + b.name), "_pointA", a, "_pointB", b));

    /// <summary>
    /// LevelObjectState and TaskCost are built with new rather than as components, so they are
    /// never activated.
    /// </summary>
    public static LevelObjectState State(string name, params Task[] tasks) =>
        Set(new LevelObjectState(), "_name", name, "_tasks", new List<Task>(tasks));

    public static TaskCost Cost(Resource resource, int count) => Set(new TaskCost(), "_resource", resource, "_resourceCount", count);
}
