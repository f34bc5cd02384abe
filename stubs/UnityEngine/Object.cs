// Stand-in for UnityEngine (not the real engine): the base of every engine object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;

        private int _instanceId = ++_lastId;
        [NonSerialized] internal bool _destroyed;
        private string _name = "";

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value) => _name = value;

        public int GetInstanceID() => _instanceId;

        /// <summary>A copy of an asset: a new object with the serialized fields copied, references kept.</summary>
        internal virtual Object CloneAsset()
        {
            Type type = GetType();
            var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type));
            copy._instanceId = ++_lastId;
            Engine.CopyFields(this, copy, typeof(Object), new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            return copy;
        }

        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

        public override int GetHashCode() => _instanceId;

        internal static bool IsAlive(Object o) => (object)o != null && !o._destroyed;

        public static bool operator ==(Object x, Object y)
        {
            if ((object)y == null)
            {
                return !IsAlive(x);
            }

            if ((object)x == null)
            {
                return !IsAlive(y);
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => IsAlive(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, true, position, rotation);
        }

        /// <summary>At the end of the frame (at once when no frame is playing); after t seconds of game time if given.</summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        /// <summary>Keeps the object's root GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;

            if (go != null)
            {
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        /// <summary>
        /// Components (or GameObjects) on GameObjects active in the hierarchy, in creation order. An inactive holder
        /// and the stand-in's prefabs below it are never found, as in Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object
        {
            List<T> found = Engine.FindObjects<T>();
            return found.Count > 0 ? found[0] : null;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Awake and OnEnable run at once.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            Engine.FillSerialized(so);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }
}
