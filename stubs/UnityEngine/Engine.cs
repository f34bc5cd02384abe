// Stand-in for UnityEngine (not the real engine): the hidden runtime (lifecycle, messages, frames, cloning, destroying).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object target, double due)> PendingDestroy = new List<(Object, double)>();
        private static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo> Messages = new ConcurrentDictionary<(Type, string, bool), MethodInfo>();

        internal static bool InFrame;
        internal static bool InEndOfFrame;

        internal static Component Attach(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            FillSerialized(component);
            component._gameObject = go;
            go._components.Add(component);

            if (component is MonoBehaviour behaviour)
            {
                Behaviours.Add(behaviour);
            }

            return component;
        }

        // ---- messages ----

        internal static bool HasMessage(Object target, string message) => FindMessage(target.GetType(), message, false) != null;

        /// <summary>
        /// Calls the named message if the type has one (taking arg, or nothing, when arg is given); a returned
        /// IEnumerator runs as a coroutine; exceptions are logged as Unity does.
        /// </summary>
        internal static void Send(Object target, string message, object arg = null)
        {
            MethodInfo method = FindMessage(target.GetType(), message, arg != null);

            if (method == null || target._destroyed)
            {
                return;
            }

            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });

                // Any message that returns an IEnumerator runs as a coroutine here; Unity allows
                // that for Start and some event messages but logs an error for Awake, Update and
                // LateUpdate.
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, bool withArg)
        {
            return Messages.GetOrAdd((type, message, withArg), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    MethodInfo found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == key.Item2 && m.GetParameters().Length <= (key.Item3 ? 1 : 0) && !m.IsGenericMethod);

                    if (found != null)
                    {
                        return found;
                    }
                }

                return null;
            });
        }

        // ---- activation ----

        internal static void Activate(MonoBehaviour behaviour)
        {
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                Send(behaviour, "Awake");
            }

            if (behaviour._enabled && !behaviour._enableCalled && !behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
            {
                behaviour._enableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour behaviour, bool stopCoroutines)
        {
            if (stopCoroutines)
            {
                StopCoroutines(behaviour);
            }

            if (behaviour._enableCalled)
            {
                behaviour._enableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>The GameObject and everything below it, depth first (Unity's order).</summary>
        internal static List<GameObject> Hierarchy(GameObject root)
        {
            var list = new List<GameObject> { root };

            foreach (Transform child in root.transform._children)
            {
                list.AddRange(Hierarchy(child.gameObject));
            }

            return list;
        }

        /// <summary>Runs change, then wakes/enables or disables every object below root whose activeInHierarchy changed.</summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<(GameObject go, bool was)> before = Hierarchy(root).Select(go => (go, go.activeInHierarchy)).ToList();
            change();

            foreach ((GameObject go, bool was) in before)
            {
                bool now = go.activeInHierarchy;

                foreach (MonoBehaviour behaviour in was == now ? Enumerable.Empty<MonoBehaviour>() : go._components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy != now)
                    {
                        break;
                    }

                    if (now)
                    {
                        Activate(behaviour);
                    }
                    else
                    {
                        Deactivate(behaviour, true);
                    }
                }
            }
        }

        internal static List<T> FindObjects<T>() where T : Object
        {
            var found = new List<T>();

            foreach (GameObject go in GameObjects.Where(g => g.activeInHierarchy).ToList())
            {
                if (go is T t)
                {
                    found.Add(t);
                }

                found.AddRange(go._components.Where(c => !c._destroyed).OfType<T>());
            }

            return found;
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }

            if (delay > 0 || InFrame)
            {
                PendingDestroy.Add((obj, Time._time + delay));
            }
            else
            {
                DestroyNow(obj);
            }
        }

        /// <summary>OnDisable for everything enabled, then OnDestroy for everything that woke.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }

            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }

            List<GameObject> all = obj is GameObject go ? Hierarchy(go) : new List<GameObject>();
            List<Component> components = obj is Component component ? new List<Component> { component } : all.SelectMany(g => g._components).ToList();

            if (!(obj is GameObject) && !(obj is Component))
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
                obj._destroyed = true;
                return;
            }

            var behaviours = components.OfType<MonoBehaviour>().ToList();
            behaviours.ForEach(b => Deactivate(b, true));
            behaviours.Where(b => b._awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
            components.ForEach(c =>
            {
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            });
            (obj as GameObject)?.transform.Detach();
            all.ForEach(g => g._destroyed = true);
            GameObjects.RemoveAll(all.Contains);
            Behaviours.RemoveAll(behaviours.Contains);
            Contacts.Forget(components);
        }

        // ---- coroutines ----

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in Coroutines.Where(c => c.Owner == owner).ToList())
            {
                coroutine.Stop();
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (coroutine.Ready(endOfFrame))
                {
                    coroutine.Run();
                }
            }

            Coroutines.RemoveAll(c => c.Done);
        }

        // ---- frames ----

        internal static void RunFrame(float deltaTime)
        {
            InFrame = true;

            try
            {
                Time.Advance(deltaTime);

                foreach (MonoBehaviour behaviour in Behaviours.ToList())
                {
                    if (!behaviour._started && behaviour.isActiveAndEnabled)
                    {
                        behaviour._started = true;
                        Send(behaviour, "Start");
                    }
                }

                Input.BeginFrame();
                Contacts.Step();
                SendToStarted("Update");
                ResumeCoroutines(false);
                SendToStarted("LateUpdate");
                InEndOfFrame = true;
                ResumeCoroutines(true);
                InEndOfFrame = false;

                // Pending destroys run after the end-of-frame coroutines, whereas Unity finishes
                // destroys called in the update loop before rendering, and so before
                // WaitForEndOfFrame resumes.
                foreach ((Object target, double due) in PendingDestroy.ToList())
                {
                    if (due <= Time._time + 1e-5)
                    {
                        PendingDestroy.Remove((target, due));
                        DestroyNow(target);
                    }
                }
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }

            SceneManagement.SceneManager.LoadPending();
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToList())
            {
                if (behaviour._started && behaviour.isActiveAndEnabled && HasMessage(behaviour, message))
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void Reset()
        {
            InFrame = false;
            InEndOfFrame = false;

            foreach (GameObject go in GameObjects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }

            GameObjects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
        }

        // ---- cloning ----

        /// <summary>
        /// A GameObject (or a component's GameObject) is copied with its children, components and their serialized
        /// fields; references into the copied hierarchy point at the copy, others (assets) stay shared.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;

            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";

                if (copy is ScriptableObject)
                {
                    Send(copy, "Awake");
                    Send(copy, "OnEnable");
                }

                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(source, null, map);

            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, typeof(Component), map);
                }
            }

            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);

            if (position.HasValue || parent == null || worldPositionStays)
            {
                root.transform.position = position ?? source.transform.position;
                root.transform.rotation = rotation ?? source.transform.rotation;
            }

            root.SetActive(source.activeSelf);
            return map[original];
        }

        private static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go._activeSelf = parent != null && source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;

            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }

            foreach (Component component in source._components.Where(c => !(c is Transform) && !c._destroyed))
            {
                Component copy = Attach(go, component.GetType());

                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                }

                map[component] = copy;
            }

            foreach (Transform child in source.transform._children)
            {
                Shell(child.gameObject, go.transform, map);
            }

            return go;
        }

        /// <summary>
        /// Unity's rule: public or [SerializeField] fields of a serializable type (for the engine's own types every
        /// field of a serializable type), not [NonSerialized].
        /// </summary>
        internal static void CopyFields(object from, object to, Type stopAt, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;

                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(field.FieldType)
                        && (engine || (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                    }
                }
            }
        }

        /// <summary>
        /// Unity's rule for a new component or asset: serialized strings, arrays, lists and [Serializable] classes are
        /// never null (an unset one is empty).
        /// </summary>
        internal static void FillSerialized(object target, int depth = 0)
        {
            // Nested serialized classes are filled only eight levels deep here, while Unity's
            // serializer goes to a depth of ten.
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Engine).Assembly && depth < 8; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = field.FieldType;

                    if (field.GetValue(target) != null || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)
                        || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)) || !Serializable(type)
                        || typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                    {
                        continue;
                    }

                    object value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                        : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                            ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
                    field.SetValue(target, value);

                    if (!(value is string) && !(value is IList))
                    {
                        FillSerialized(value, depth + 1);
                    }
                }
            }
        }

        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }

            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                    && !type.IsAbstract && !(type.Namespace ?? "").StartsWith("System"));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);

                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }

                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());

                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map, depth));
                    }

                    return newList;
            }

            Type type = value.GetType();

            if (type.IsPrimitive || type.IsEnum || depth > 10 || !Serializable(type) || (type.IsValueType && type.Assembly == typeof(Engine).Assembly))
            {
                return value;
            }

            object copy = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            CopyFields(value, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
