// Not Unity's API: the stand-in engine's own controls. Frame() runs one frame (Start, Update, coroutines,
// LateUpdate, delayed destroys); Set() fills a serialized field as a scene file does; Message() sends an
// engine message (OnTriggerEnter, OnApplicationFocus, ...). Used by the host program and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        internal static string loadingScene = "Game";
        private static readonly List<Action> later = new List<Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int frame;

        /// <summary>The project's layer names, by layer number (the project settings).</summary>
        public static readonly string[] Layers = new string[32];

        /// <summary>Where PlayerPrefs are kept between launches.</summary>
        public static string PrefsPath = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        /// <summary>Every object that is not destroyed, in creation order.</summary>
        public static GameObject[] Objects { get { return objects.ToArray(); } }

        /// <summary>Runs an action at the start of the next frame (what an SDK does on its own thread).</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>
        /// Never calls FixedUpdate, which Unity's player loop runs at its fixed timestep alongside
        /// Update.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var actions = later.ToList();
            later.Clear();
            foreach (var action in actions) Guard(action);
            var behaviours = objects.ToList().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => b.live && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.live)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (!c.done && c.ready()) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var b in behaviours.Where(b => b.live)) Call(b, "LateUpdate");
            foreach (var due in destroyQueue.Where(d => d.Key <= Time.time).ToList())
            {
                destroyQueue.Remove(due);
                DestroyNow(due.Value);
            }
        }

        /// <summary>Sets a field by name, as the inspector does; a string is converted to the field's type.</summary>
        public static bool Set(object target, string field, object value)
        {
            var info = Fields(target.GetType()).FirstOrDefault(f => f.Name == field);
            if (info == null) return false;
            info.SetValue(target, Convert(value, info.FieldType));
            return true;
        }

        /// <summary>Sends an engine message to every component of the object; true when one received it.</summary>
        public static bool Message(GameObject target, string message, params object[] args)
        {
            return target.GetComponents<Component>().Select(c => Call(c, message, args)).ToList().Contains(true);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static object Convert(object value, Type type)
        {
            if (!(value is string text) || type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        internal static bool Call(Component target, string message, params object[] args)
        {
            var key = target.GetType().FullName + "." + message + "/" + args.Length;
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return false;
            var parameters = method.GetParameters();
            var values = args.Select((a, i) => Convert(a, parameters[i].ParameterType)).ToArray();
            Guard(() => method.Invoke(target, values));
            return true;
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext()) c.ready = WaitFor(c.routine.Current);
                else c.done = true;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
        }

        private static Func<bool> WaitFor(object instruction)
        {
            var yieldedAt = frame;
            switch (instruction)
            {
                case WaitForSeconds wait:
                    var until = Time.time + wait.seconds;
                    return () => Time.time >= until;
                case Coroutine inner: return () => inner.done;
                case CustomYieldInstruction custom: return () => !custom.keepWaiting;
                case AsyncOperation operation: return () => operation.isDone;
                default: return () => frame > yieldedAt;
            }
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable in line with its object's activity.</summary>
        internal static void Sync(Component c)
        {
            if (!c.destroyed && c.gameObject.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            var live = !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            if (live == c.live) return;
            c.live = live;
            Call(c, live ? "OnEnable" : "OnDisable");
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToList()) Sync(c);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        /// <summary>
        /// No OnDestroy message is sent to the removed components here, whereas Unity calls
        /// OnDestroy on scripts that were awoken.
        /// </summary>
        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.SetActiveSilently(false);
                Refresh(go);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                c.destroyed = true;
                Sync(c);
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }
    }
}
