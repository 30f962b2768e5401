// A plain stand-in for Unity's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, only as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// AddComponent in this stub never adds the types a RequireComponent names, unlike Unity,
        /// which adds them with the component.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Object
    {
        static int lastId;
        [NonSerialized] internal readonly int instanceId = ++lastId;
        [NonSerialized] internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and converts to false, as in Unity.
        static bool Missing(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            Missing(a) || Missing(b) ? Missing(a) && Missing(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Missing(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);

        // Takes effect at the end of the frame, or t seconds of game time later.
        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform)) { }

        // A RectTransform among the types takes the Transform's place, as on a UI object.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Add(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Host.Register(this);
        }

        internal GameObject() { }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        /// <summary>
        /// This only sets the flag; unlike Unity, it sends no OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        internal Component Add(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type, true));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        // Active objects only.
        public static GameObject Find(string name) => Host.Find(name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() where T : class => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        // Runs to its first yield at once, then on from frame to frame.
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Host.StopCoroutines(this);

        // Calls the named method after time seconds of game time, even if this behaviour is disabled.
        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        // Keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
                Vector3 ps = value is null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            parentT?.children.Remove(this);
            parentT = value;
            value?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This matches direct children by exact name only; Unity also takes a path such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        public Transform FindChild(string name) => Find(name);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 w = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT is null ? w : parentT.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
            Vector3 l = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
