// Stand-in of Unity's engine (not Unity): objects, behaviours, frames and coroutines, input,
// camera and screen, with only the members that the game's scripts call and the few the host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // The clone is a new empty object: only its name, position and scale are set, and
            // rotation is ignored. Unity, by contrast, copies the original's components and
            // children and applies the rotation.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.localScale = original.transform.localScale;
            return clone;
        }
    }

    public class GameObject : Object
    {
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        public static GameObject Find(string name)
        {
            // This checks only the object's own flag, so a child of an inactive parent is still
            // found. Unity finds only objects that are active in the hierarchy.
            return Engine.objects.Find(o => o.name == name && o.activeSelf);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    Engine.Call(component, method, method.GetParameters().Length == 0 ? null : new[] { value });
                    // This stops at the first component that has the method, unlike Unity, which
                    // calls it on every MonoBehaviour of the object.
                    return;
                }
            }
            Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// worldPositionStays is ignored, and position is a single field with no local space, so
        /// reparenting moves nothing. Unity keeps or recomputes the world position.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public bool enabled = true;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine coroutine = new Engine.Routine { body = routine, frame = Engine.frame };
            if (coroutine.Step())
            {
                Engine.routines.Add(coroutine);
            }
        }
    }

    /// <summary>
    /// The host's side of the player loop: one call of Frame runs one frame.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 1f / 60f;
        static float time;
        internal static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public IEnumerator body;
            public int frame;
            float until;

            bool Ready()
            {
                object wait = body.Current;
                return wait is AsyncOperation operation ? operation.isDone : time >= until;
            }

            // Runs the coroutine to its next yield; false once it has ended or thrown.
            public bool Step()
            {
                try
                {
                    if (!body.MoveNext())
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return false;
                }
                until = body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                return true;
            }

            public bool Resume()
            {
                return frame == Engine.frame || !Ready() || Step();
            }
        }

        public static void Frame()
        {
            SceneManager.LoadPending();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                // Only the first MonoBehaviour of each object gets Start and Update here, unlike
                // Unity, which runs every enabled one.
                MonoBehaviour behaviour = gameObject.GetComponent<MonoBehaviour>();
                if (behaviour != null && gameObject.activeSelf && behaviour.enabled)
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.FindAll(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            List<Routine> running = routines;
            routines = new List<Routine>();
            routines.InsertRange(0, running.FindAll(r => r.Resume()));
            time += frameTime;
            frame++;
            Input.EndFrame();
        }

        internal static void Clear()
        {
            objects = new List<GameObject>();
            routines = new List<Routine>();
        }

        static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Call(component, method, null);
            }
        }

        internal static void Call(Component component, MethodInfo method, object[] arguments)
        {
            try
            {
                method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Input
    {
        static bool down;
        static bool up;

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The button number is ignored, so every button reads the one finger, unlike Unity, which
        /// tracks each button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up;
        }

        /// <summary>
        /// The host presses (true) or releases (false) the finger; it counts in the next frame only.
        /// </summary>
        public static void SetMouseButton(bool pressed)
        {
            down = pressed;
            up = !pressed;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }
    }

    /// <summary>
    /// An orthographic camera at the origin, of Unity's default size.
    /// </summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public float orthographicSize = 5;

        float PixelsPerUnit => Screen.height / 2f / orthographicSize;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * PixelsPerUnit + Screen.width / 2f, position.y * PixelsPerUnit + Screen.height / 2f, position.z);
        }
    }

    /// <summary>
    /// A phone's portrait screen.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            // Newtonsoft also serializes public properties and anonymous objects, unlike Unity's
            // JsonUtility, which writes only serializable fields.
            return JsonConvert.SerializeObject(obj);
        }
    }

    public class AsyncOperation
    {
        internal volatile bool done;

        public bool isDone => done;
        /// <summary>
        /// This stays at 0.9 until done, unlike Unity's, which rises from 0 while a scene loads.
        /// </summary>
        public float progress => done ? 1f : 0.9f;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// This machine's platform; a test may set it.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = ThisMachine();

        static RuntimePlatform ThisMachine()
        {
            return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
        }
    }
}
