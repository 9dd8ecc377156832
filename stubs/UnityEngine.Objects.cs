// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Behaviour,
// MonoBehaviour, attributes). Lifecycle messages, coroutines and frames are driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// The allowAssets argument is ignored in this stub, so assets are destroyed like any other
        /// object, unlike Unity, which refuses to destroy an asset unless allowAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, null, null, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object { return (T)Instantiate((Object)original, parent, worldSpace); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal string scene;
        internal static bool creatingAsset;

        /// <summary>
        /// This stub accepts any string as a tag, whereas Unity throws when a tag is assigned that
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = creatingAsset;
            scene = Engine.ActiveSceneName;
            transformComponent = new Transform();
            transformComponent.go = this;
            components.Add(transformComponent);
            Engine.Register(this);
        }
        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        internal bool activeChain { get { return activeSelfFlag && (transformComponent.parent == null || transformComponent.parent.gameObject.activeChain); } }
        public bool activeInHierarchy { get { return !destroyed && activeChain && !transformComponent.root.gameObject.isAsset; } }
        public bool isStatic { get; set; }
        /// <summary>
        /// Only compares strings, so an undefined tag just gives false, whereas Unity also logs an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        /// <summary>This object and its children's subtrees. Without includeInactive, inactive objects are
        /// left out; with always, this object is kept even when inactive (as GetComponentsInChildren does).</summary>
        internal IEnumerable<GameObject> Subtree(bool includeInactive, bool always = false)
        {
            if (!includeInactive && !activeChain && !always) yield break;
            yield return this;
            foreach (var c in transformComponent.children.ToArray())
                foreach (var g in c.gameObject.Subtree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Subtree(includeInactive, true).SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentsInParent(typeof(T), false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = transformComponent; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeChain) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(new[] { this }, methodName, value, options); }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Engine.Send(Subtree(false, true).ToArray(), methodName, parameter, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var list = new List<GameObject>();
            for (var t = transformComponent; t != null; t = t.parent) list.Add(t.gameObject);
            Engine.Send(list.ToArray(), methodName, value, options);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public static GameObject Find(string name) { return Engine.Find(name); }
        /// <summary>
        /// In this stub, a tag that is not defined gives null, and FindGameObjectsWithTag gives an
        /// empty array, unlike Unity, which throws for such a tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return go.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return go.GetComponentsInParent(type, includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var e = Engine.Invoke(this, methodName, value, value != null) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
        public bool useGUILayout { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.FillSerializedFields(o);
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
