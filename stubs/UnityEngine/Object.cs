// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, coroutines), written from what the game's scripts call. Unity itself is not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// With no delay the object is destroyed at once here, so it compares equal to null right
        /// away; Unity holds actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0f) StandIn.destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else StandIn.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Here the root of whatever object is passed is kept across scene loads; Unity keeps
            // only root objects and warns when given a child.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.sceneName = StandIn.DontDestroyScene;
        }

        /// <summary>Copies the object, its components and children; references inside point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
                foreach (var field in StandIn.Fields(component.GetType()))
                    if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                        field.SetValue(component, mapped);
            StandIn.Refresh(copy);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.SetActiveSilently(source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone leaves a list, array or other reference field shared between
                // original and copy unless it points inside the copied hierarchy, whereas Unity
                // copies serialized collections for the clone.
                var clone = (Component)((Object)component).MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.live = clone.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Gives only the name; Unity's ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string sceneName = StandIn.loadingScene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            activeSelf = true;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            StandIn.objects.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Calls OnEnable or OnDisable on the object and its children (Awake on first activation).</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            StandIn.Refresh(this);
        }

        internal void SetActiveSilently(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) StandIn.Sync(component);
            return component;
        }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            return StandIn.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>Calls the named method on every component of the object; a string value is converted to its parameter.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            var args = value == null ? new object[0] : new[] { value };
            if (!StandIn.Message(this, methodName, args))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (gameObject.activeInHierarchy) StandIn.Sync(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; the frame runner resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            StandIn.coroutines.Add(coroutine);
            StandIn.Step(coroutine);
            return coroutine;
        }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            // Local position and rotation are kept, so the world pose moves with the new parent;
            // Unity's parent setter keeps the world pose instead.
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        /// <summary>
        /// Scale is not modelled, so world position and InverseTransformPoint act as if every
        /// parent's scale were one, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }
    }

    public class RectTransform : Transform { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return keepWaiting; }
        void IEnumerator.Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal Func<bool> ready;
    }
}
