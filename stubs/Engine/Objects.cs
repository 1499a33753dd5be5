// Stand-in for the Unity engine: objects, game objects, components and their hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones the object's whole hierarchy under parent; component fields that pointed inside
        /// the original point at the same places inside the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(source, map);
            copy.transform.parent = parent;
            foreach (Object clone in map.Values)
            {
                for (Type t = clone.GetType(); t != typeof(Behaviour) && clone is Behaviour; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(clone) is Object value && map.TryGetValue(value, out Object mapped))
                        {
                            f.SetValue(clone, mapped);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                Engine.Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.activeSelfValue = false;
            copy.layer = source.layer;
            foreach (Component component in source.components)
            {
                if (component is Transform t)
                {
                    Transform target = t is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
                    target.localPosition = t.localPosition;
                    target.localScale = t.localScale;
                    target.localRotation = t.localRotation;
                    map[t] = target;
                }
                else
                {
                    Component clone = component.CloneComponent();
                    copy.Attach(clone);
                    map[component] = clone;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.parent = copy.transform;
            }
            copy.activeSelfValue = source.activeSelfValue;
            return copy;
        }

        /// <summary>Only game objects are destroyed here; the scripts destroy nothing else.</summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            go.transform.root.gameObject.keep = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keep;
        public int layer;

        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.gameObjects.Add(this);
            AddComponent<Transform>();
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (Engine.loading)
            {
                return;
            }
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Deactivate(this);
            }
        }

        /// <summary>The host's lookup: the first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            return Engine.gameObjects.Find(go => go.name == name && go.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            if (component is Transform t)
            {
                if (transform != null)
                {
                    t.localPosition = transform.localPosition;
                    t.localScale = transform.localScale;
                    foreach (Transform child in transform.children.ToArray())
                    {
                        child.parent = t;
                    }
                    t.parent = transform.parent;
                    transform.parent = null;
                    components.Remove(transform);
                    Engine.components.Remove(transform);
                }
                transform = t;
            }
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            if (!Engine.loading && component is Behaviour b && activeInHierarchy)
            {
                b.Wake();
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal virtual Component CloneComponent()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awake;
        internal bool started;
        internal bool onEnabled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (value && awake && gameObject.activeInHierarchy)
                {
                    Wake();
                }
                else if (!value && onEnabled)
                {
                    onEnabled = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return onEnabled; }
        }

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Engine.Send(this, "Awake");
            }
            if (enabledValue && !onEnabled && gameObject.activeInHierarchy)
            {
                onEnabled = true;
                Engine.Send(this, "OnEnable");
            }
        }

        internal override Component CloneComponent()
        {
            var clone = (Behaviour)base.CloneComponent();
            clone.awake = clone.started = clone.onEnabled = false;
            return clone;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.done = true;
                }
            }
        }
    }

    public class Transform : Component
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
            }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
