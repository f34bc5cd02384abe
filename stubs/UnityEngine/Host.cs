// Stand-in for UnityEngine (not the real engine): the host's surface that plays frames and sets input and scene data.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the player (the real engine, the scene files, the user) would do. A prefab is an active GameObject
    /// under an inactive holder: FindObjectOfType never sees it and its copies are active, as in Unity; it is a
    /// scene object, so build it in the scene builder (or keep it with DontDestroyOnLoad).
    /// </summary>
    public static class Host
    {
        /// <summary>The UI object under the pointer, read by the EventSystem.</summary>
        internal static GameObject Pointer;

        /// <summary>Destroys every object at once (DontDestroyOnLoad ones too), resets Time, Input, pointer and scenes.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Contacts.Reset();
            Screen.Reset();
            Cursor.Reset();
            GameWindow.Reset();
            Time.Reset();
            Input.Reset();
            Random.Reseed();
            Pointer = null;
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>Plays frames: Start, input, contacts and mouse, Update, coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void RunFrames(int frames, float deltaTime = 0.02f)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.RunFrame(deltaTime);
            }
        }

        /// <summary>Sets a field by name, searching base types, as a scene file does (arrays and numbers are converted).</summary>
        public static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType));
                    return;
                }
            }

            throw new ArgumentException($"{target.GetType().Name} has no field {name}");
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsArray && value is IEnumerable items)
            {
                object[] list = items.Cast<object>().ToArray();
                var array = Array.CreateInstance(type.GetElementType(), list.Length);

                for (int i = 0; i < list.Length; i++)
                {
                    array.SetValue(Convert(list[i], type.GetElementType()), i);
                }

                return array;
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }

            MethodInfo implicitOperator = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            return implicitOperator != null ? implicitOperator.Invoke(null, new[] { value }) : System.Convert.ChangeType(value, type);
        }

        /// <summary>SceneManager.LoadScene(name) ends the current scene and calls build.</summary>
        public static void RegisterScene(string name, Action build) => SceneManagement.SceneManager.Builders[name] = build;

        /// <summary>GetKeyDown/GetKeyUp are true in the next frame played.</summary>
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);

        public static void SetMouse(Vector3 screenPosition) => Input.mousePosition = screenPosition;

        /// <summary>Button 0 going down over a collider sends OnMouseDown in the next frame; the EventSystem reads the same buttons.</summary>
        public static void SetMouseButton(int button, bool down) => Input.Set(KeyCode.Mouse0 + button, down);

        public static void SetPointer(GameObject uiObject) => Pointer = uiObject;

        /// <summary>Wires a persistent call, as a scene file does: Invoke calls target's public method; Instantiate copies it.</summary>
        public static void AddPersistentCall(Events.UnityEventBase unityEvent, Object target, string methodName) => unityEvent.AddPersistentCall(target, methodName);
    }
}
