// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): Unity's null, the lifecycle messages, lookups and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj) PlayerLoop.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

        /// <summary>Keeps a root object (or a component's root object) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object, or anything that is neither a GameObject nor a Component, is left
            // alone here without a word, whereas Unity logs a warning that DontDestroyOnLoad only
            // works for root objects.
            if (go != null && go.transform.parent == null) go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var root in PlayerLoop.AllLive())
                foreach (var t in root.transform.Walk())
                    if (t.gameObject.activeInHierarchy)
                        foreach (var c in t.gameObject.components)
                            if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Prefab.Clone(original, parent);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        /// <summary>True for prefab templates: they never run scripts and are never found.</summary>
        internal bool template;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            template = PlayerLoop.buildingTemplate;
            components.Add(new Transform { gameObjectRef = this });
            if (!template) PlayerLoop.AddRoot(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (template || destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            if (was && !value) PlayerLoop.Deactivate(this);
            activeSelfValue = value;
            if (!was && activeInHierarchy) PlayerLoop.Activate(this);
        }

        /// <summary>
        /// A tag that is not defined simply compares false in this stub, unlike Unity, which logs
        /// an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        /// <summary>Calls the named method on every script of this object, as Unity's messages do.</summary>
        public void SendMessage(string method, object value = null)
        {
            // A method that no script defines does nothing here, whereas Unity's SendMessage with
            // its default options logs an error that the message has no receiver.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) PlayerLoop.Call(mb, method, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (activeInHierarchy && !PlayerLoop.loading) PlayerLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>Finds an active object by name, or by a "A/B/C" path from a root.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (var root in PlayerLoop.AllLive())
            {
                if (parts.Length > 1)
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                foreach (var t in root.transform.Walk())
                    if (t.name == path && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
        public bool CompareTag(string t) => gameObjectRef.tag == t;
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string method, object value = null) => gameObjectRef.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    PlayerLoop.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine, null);

        /// <summary>Starts a coroutine by method name; an unknown name logs an error and does nothing.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        /// <summary>Stops the coroutine running this very iterator; a fresh iterator matches nothing.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.root == routine).ToList()) c.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop();
        }

    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentRef?.children.Remove(this);
            if (parentRef == null) PlayerLoop.RemoveRoot(gameObject);
            parentRef = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.template) PlayerLoop.AddRoot(gameObject);
            // Only the world position is kept when worldPositionStays is true; Unity also keeps
            // the world rotation and scale.
            if (worldPositionStays) position = world;
            bool isActive = gameObject.activeInHierarchy;
            // Only a move that makes the object active sends messages here; unlike Unity, moving
            // an active object under an inactive parent sends no OnDisable and leaves its
            // coroutines running.
            if (!wasActive && isActive) PlayerLoop.Activate(gameObject);
        }

        internal void SetParentSilently(Transform p)
        {
            parentRef = p;
            p.children.Add(this);
        }

        public Vector3 position
        {
            // Parent scale is ignored: the world position is the parent's position plus the
            // parent's rotation times the local position, where Unity also applies the parents'
            // scale.
            get => parentRef == null ? localPosition : parentRef.position + parentRef.rotation * localPosition;
            set => localPosition = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * (value - parentRef.position);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Finds a child by name or by a "A/B" path below this transform, active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Walk()) yield return d;
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy || t.gameObject.template)
                     .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        /// <summary>
        /// Inactive objects are searched too, unlike Unity's GetComponentInParent, which by default
        /// skips components on inactive objects.
        /// </summary>
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
}
