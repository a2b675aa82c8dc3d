// Stand-in of the Unity engine (not the engine itself): objects, components and their messages,
// with only the members the project's scripts call. Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name { get { return this.objectName; } set { this.objectName = value; } }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && this.destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this.name + " (" + this.GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.persistent = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a component can be cloned here: any other Object, such as a
            // ScriptableObject, fails the cast to Component and throws, where Unity copies it.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Host.Clone(source, parent);
            if (original is GameObject)
                return (T)(Object)clone;
            return (T)(Object)clone.GetComponent(original.GetType());
        }

        /// <summary>
        /// Only running components are searched, so asking for GameObject or ScriptableObject gives
        /// an empty array here, unlike Unity, which returns the loaded active objects of that type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Host.RunningComponents())
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool persistent;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            this.transform.gameObject = this;
            this.components.Add(this.transform);
            Host.Register(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    this.AddComponent(type);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
        }

        public Transform transform { get; private set; }

        public int layer { get; set; }

        public bool activeSelf { get { return this.activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                return !this.destroyed && this.activeSelfValue &&
                       (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == this.activeSelfValue)
                return;
            var before = Host.Snapshot(this);
            this.activeSelfValue = value;
            Host.SendStateMessages(before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // The engine adds the required components first.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && this.GetComponent(required) == null)
                        this.AddComponent(required);

            Component component = (Component)Activator.CreateInstance(type, true);
            Host.FillSerialized(component);
            component.gameObject = this;
            this.components.Add(component);
            Host.SendStateMessages(new List<KeyValuePair<Component, bool>> { new KeyValuePair<Component, bool>(component, false) });
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in this.components)
                if (!c.destroyed && c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in this.components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return this.gameObject.transform; } }

        public override string name { get { return this.gameObject.name; } set { this.gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return this.gameObject.GetComponent(type);
        }

        internal Component CloneComponent()
        {
            return (Component)this.MemberwiseClone();
        }

        // Whether the engine sends this component its frame messages.
        internal virtual bool Running { get { return this.gameObject.activeInHierarchy; } }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return this.enabledValue; }
            set
            {
                if (value == this.enabledValue)
                    return;
                var before = new List<KeyValuePair<Component, bool>> { new KeyValuePair<Component, bool>(this, this.Running) };
                this.enabledValue = value;
                Host.SendStateMessages(before);
            }
        }

        public bool isActiveAndEnabled { get { return this.Running; } }

        internal override bool Running { get { return this.enabledValue && !this.destroyed && this.gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            Host.FillSerialized(instance);
            return instance;
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
    }

    public class Transform : Component
    {
        private Vector3 localPositionValue;
        private Transform parentValue;
        internal List<Transform> children = new List<Transform>();

        internal Transform()
        {
            this.localRotation = Quaternion.identity;
            this.localScale = Vector3.one;
        }

        public virtual Vector3 localPosition
        {
            get { return this.localPositionValue; }
            set { this.localPositionValue = value; }
        }

        public Quaternion localRotation { get; set; }

        public Vector3 localScale { get; set; }

        public Transform parent
        {
            get { return this.parentValue; }
            set { this.SetParent(value); }
        }

        internal Transform CloneDetached()
        {
            Transform copy = (Transform)this.CloneComponent();
            copy.parentValue = null;
            copy.children = new List<Transform>();
            return copy;
        }

        public int childCount { get { return this.children.Count; } }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        /// <summary>
        /// The local position, rotation and scale are kept as they are, so the world position moves
        /// with the new parent; Unity's SetParent(parent) and the parent setter instead keep the
        /// world position, rotation and scale.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (this.parentValue != null)
                this.parentValue.children.Remove(this);
            this.parentValue = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public Vector3 position
        {
            get { return this.parentValue == null ? this.localPosition : this.parentValue.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parentValue == null ? value : this.parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.parentValue == null ? this.localRotation : this.parentValue.rotation * this.localRotation; }
            set { this.localRotation = this.parentValue == null ? value : Quaternion.Inverse(this.parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return this.parentValue == null ? this.localScale : Vector3.Scale(this.parentValue.lossyScale, this.localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = this.localPosition + this.localRotation * Vector3.Scale(this.localScale, point);
            return this.parentValue == null ? local : this.parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = this.parentValue == null ? point : this.parentValue.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(this.localRotation) * (local - this.localPosition);
            return new Vector3(unrotated.x / this.localScale.x, unrotated.y / this.localScale.y, unrotated.z / this.localScale.z);
        }
    }
}
