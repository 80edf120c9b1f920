// Stand-in for the Unity engine: the frame loop, scenes, time, input, the application and the log.
// What a player would see or hear goes to Engine.output, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> output = Console.WriteLine;

        internal static int frame;
        internal static bool building;
        internal static string sceneToLoad;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> made = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Empties the world, as a new run of the program would find it.
        /// </summary>
        public static void Reset()
        {
            frame = 0;
            sceneToLoad = null;
            objects.Clear();
            made.Clear();
            doomed.Clear();
            kept.Clear();
            coroutines.Clear();
            Input.mousePosition = Vector3.zero;
            Input.buttonDown = new bool[2];
            Input.horizontal = Input.vertical = 0f;
            Application.quitting = false;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static void Print(string line)
        {
            if (!building)
            {
                output(line);
            }
        }

        internal static string Format(float value)
        {
            // Adding zero turns -0 into 0.
            return (MathF.Round(value, 2) + 0f).ToString("0.##", CultureInfo.InvariantCulture);
        }

        internal static IEnumerable<T> Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();
        }

        static bool Alive(Component component)
        {
            return !component.destroyed && component.gameObject.activeInHierarchy;
        }

        static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Send(GameObject target, string method, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new[] { argument }, null);
            }
        }

        /// <summary>
        /// One frame: Awake, Start, Update, coroutines, then the copies made are printed, the
        /// Destroys asked for are done and a scene asked for is loaded.
        /// </summary>
        public static void Step()
        {
            frame++;
            var components = objects.SelectMany(o => o.components).Where(c => c is MonoBehaviour || c is AudioSource).ToList();
            // In this stub, Awake waits for the next Step, unlike Unity, which calls it as soon as
            // an active object or component is created.
            foreach (var component in components.Where(c => !c.awoken))
            {
                if (Alive(component))
                {
                    component.awoken = true;
                    if (component is AudioSource source && source.playOnAwake)
                    {
                        source.Begin();
                    }
                    Call(component, "Awake");
                }
            }
            foreach (var component in components.Where(c => c.awoken && !c.started))
            {
                if (Alive(component))
                {
                    component.started = true;
                    Call(component, "Start");
                }
            }
            foreach (var component in components.Where(c => c.started))
            {
                if (Alive(component))
                {
                    Call(component, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                // Here each coroutine advances one step per frame whatever it yielded, and only
                // destruction stops it. Unity honours yield instructions such as WaitForSeconds
                // and also stops coroutines when the object is deactivated.
                if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }

            foreach (var copy in made.Where(c => !c.destroyed && !doomed.Contains(c) && c.activeInHierarchy))
            {
                var turns = (int)MathF.Round(Quaternion.Yaw(copy.transform.rotation) / 90f) & 3;
                Print("new " + copy.name + " at " + copy.transform.position + (turns == 0 ? "" : " turned " + turns));
            }
            made.Clear();
            foreach (var target in doomed.ToList())
            {
                if (target is GameObject gameObject && !gameObject.destroyed)
                {
                    Print("destroy " + gameObject.name);
                    Remove(gameObject);
                }
                else if (target is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            doomed.Clear();

            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                foreach (var root in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList())
                {
                    Remove(root);
                }
                building = true;
                scenes[scene]();
                building = false;
                Print("scene " + scene);
            }
        }

        static void Remove(GameObject target)
        {
            target.destroyed = true;
            objects.Remove(target);
            kept.Remove(target);
            foreach (var component in target.components)
            {
                component.destroyed = true;
                (component as AudioSource)?.Stop(false);
            }
            foreach (var child in target.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            target.transform.parent = null;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s in this stub, unlike Unity, where deltaTime is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool[] buttonDown = new bool[2];
        public static float horizontal, vertical;

        /// <summary>
        /// True for as long as the flag stays set, unlike Unity, where GetMouseButtonDown is true
        /// only in the frame the button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return buttonDown[button];
        }

        /// <summary>
        /// Any name other than Horizontal reads the vertical value here, while Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axis)
        {
            return axis == "Horizontal" ? horizontal : vertical;
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TilePuzzle");

        public static bool quitting;

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's persistentDataPath has no setter; this stub lets it be changed.
            set { dataPath = value; }
        }

        public static void Quit()
        {
            Engine.Print("quit");
            quitting = true;
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Engine.Print("error " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}
