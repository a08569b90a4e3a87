// Stand-in for the Unity engine, not the engine: the frame loop the Player drives, with time, input,
// invokes, coroutines, the log, quitting and saved preferences.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        const float Epsilon = 0.0001f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> dying = new HashSet<GameObject>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        internal static int frame, levelFrame;
        internal static string pendingScene;
        static List<Invocation> invocations = new List<Invocation>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static long order;

        public static bool QuitRequested;

        public static void Press(KeyCode key)
        {
            pendingDown.Add(key);
        }

        public static void Release(KeyCode key)
        {
            pendingUp.Add(key);
        }

        // One fixed step: scene load, Awake/OnEnable/Start, physics, Update, invokes, coroutines, destroys.
        public static void Frame()
        {
            if (pendingScene != null)
            {
                LoadScene();
            }
            (down, pendingDown) = (pendingDown, down);
            (up, pendingUp) = (pendingUp, up);
            pendingDown.Clear();
            pendingUp.Clear();
            // Awake and OnEnable wait for the next Frame for anything made or activated since the
            // last one, whereas Unity calls them inside Instantiate, AddComponent or SetActive
            // before those return.
            foreach (var c in objects.ToList().SelectMany(o => o.components.ToList()))
            {
                if (!c.gameObject.activeInHierarchy)
                {
                    // Deactivation sends no OnDisable here, unlike Unity; OnEnable is sent again
                    // when the object comes back.
                    c.enabledNow = false;
                    continue;
                }
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (!c.enabledNow)
                {
                    c.enabledNow = true;
                    Send(c, "OnEnable");
                }
            }
            foreach (var c in Live().Where(c => c.awoken && !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            Physics2D.Simulate();
            foreach (var c in Live().Where(c => c.started))
            {
                Send(c, "Update");
            }
            RunInvocations();
            RunRoutines();
            foreach (var obj in dying.ToList())
            {
                Remove(obj);
            }
            dying.Clear();
            frame++;
        }

        internal static List<Component> Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
        }

        static void LoadScene()
        {
            foreach (var obj in objects.ToList())
            {
                Remove(obj);
            }
            dying.Clear();
            invocations.Clear();
            routines.Clear();
            levelFrame = frame;
            var name = pendingScene;
            pendingScene = null;
            SceneManager.Loaded(name);
        }

        static void Remove(GameObject obj)
        {
            // Removal sends no OnDisable or OnDestroy, which Unity sends to the scripts of an
            // object that was active.
            obj.destroyed = true;
            foreach (var c in obj.components)
            {
                c.destroyed = true;
            }
            foreach (var child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            obj.transform.SetParentKeepingLocal(null);
            objects.Remove(obj);
        }

        // Calls a script's message by name, private ones too; an exception is printed and the frame goes on.
        internal static void Send(Component target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        internal static void SendToObject(GameObject target, string name, object arg)
        {
            foreach (var c in target.components.ToList())
            {
                Send(c, name, arg);
            }
        }

        internal static void Schedule(MonoBehaviour owner, string name, float delay, float rate)
        {
            invocations.Add(new Invocation { Owner = owner, Name = name, Due = Time.fixedTime + delay, Rate = rate, Order = order++ });
        }

        // Every due call runs, in time order, so a rate below one step runs several times a frame.
        static void RunInvocations()
        {
            invocations.RemoveAll(i => i.Owner.destroyed);
            while (true)
            {
                var next = invocations.Where(i => i.Due <= Time.fixedTime + Epsilon).OrderBy(i => i.Due).ThenBy(i => i.Order).FirstOrDefault();
                if (next == null)
                {
                    return;
                }
                if (next.Rate > 0)
                {
                    next.Due += next.Rate;
                }
                else
                {
                    invocations.Remove(next);
                }
                Send(next.Owner, next.Name);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, string name)
        {
            var routine = new Routine { Owner = owner };
            var method = owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            routine.Steps = (IEnumerator)method.Invoke(owner, null);
            routines.Add(routine);
            Advance(routine);
        }

        // A routine stops with its object; it resumes after its WaitForSeconds, else on the next frame.
        static void RunRoutines()
        {
            routines.RemoveAll(r => !r.Owner.gameObject.activeInHierarchy);
            foreach (var routine in routines.Where(r => r.Resume <= Time.fixedTime + Epsilon).ToList())
            {
                Advance(routine);
            }
        }

        static void Advance(Routine routine)
        {
            if (!routine.Steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            var wait = routine.Steps.Current as WaitForSeconds;
            routine.Resume = Time.fixedTime + (wait == null ? Step : wait.seconds);
        }

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Due;
            public float Rate;
            public long Order;
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Steps;
            public float Resume;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Always the fixed step, even in Update; in Unity, deltaTime there is the real time
            // since the last frame.
            get { return Engine.Step; }
        }

        public static float fixedTime
        {
            get { return Engine.frame * Engine.Step; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (Engine.frame - Engine.levelFrame) * Engine.Step; }
        }
    }

    public enum KeyCode
    {
        Space,
        Mouse0
    }

    // True for exactly the frame after the Player's press or release.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag the Player's loop checks, and the current frame runs on; Unity's
            // Quit shuts the player down.
            Engine.QuitRequested = true;
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var value) ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var value) ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }
}
