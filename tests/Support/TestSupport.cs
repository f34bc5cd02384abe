using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in engine is global: tests run one at a time and each test class calls Host.Reset() in its constructor.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support
{
    public static class SceneObjects
    {
        /// <summary>
        /// Adds a component as a scene file would: the fields set before Awake and OnEnable. An active object is
        /// switched off meanwhile (its other components see OnDisable/OnEnable), so for several components start
        /// with an inactive object and SetActive(true) at the end.
        /// </summary>
        public static T Add<T>(this GameObject go, params (string name, object value)[] fields) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T component = go.AddComponent<T>();

            foreach ((string name, object value) in fields)
            {
                Host.SetField(component, name, value);
            }

            go.SetActive(active);
            return component;
        }
    }

    /// <summary>Collects the warnings, errors and exceptions logged while it lives.</summary>
    public sealed class LoggedErrors : IDisposable
    {
        public LoggedErrors() => Application.logMessageReceived += OnLog;

        public List<string> Messages { get; } = new List<string>();

        public void Dispose() => Application.logMessageReceived -= OnLog;

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Log)
            {
                Messages.Add(condition);
            }
        }
    }
}
