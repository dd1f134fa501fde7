// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) { return an && bn; }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) { PlayerLoop.ScheduleDestroy(obj, t); }
        }
        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object in a tree marks its root as kept; Unity keeps only root objects and warns
            // when given a child.
            if (go != null) { go.transform.root.gameObject.persistent = true; }
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) { throw new ArgumentException("The Object you want to instantiate is null."); }
            if (original is GameObject go) { return Cloner.CloneGameObject(go); }
            if (original is Component c)
            {
                var index = c.gameObject.components.IndexOf(c);
                var clone = Cloner.CloneGameObject(c.gameObject);
                return clone.components[index];
            }
            var copy = (Object)Cloner.CopyFields(original, Activator.CreateInstance(original.GetType(), true), null);
            copy.name = original.name + "(Clone)";
            copy.destroyed = false;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in PlayerLoop.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) { continue; }
                if (type.IsInstanceOfType(go)) { result.Add(go); }
                result.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            return result.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool persistent;
        private bool _active = true;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) { AddComponent(type); }
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            _transform = new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (!asset) { PlayerLoop.sceneObjects.Add(this); }
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when set to a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) { return; }
            _active = value;
            if (value && !isAsset) { PlayerLoop.AwakeTree(this); }
        }

        internal void SetActiveSilently(bool value) { _active = value; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.requiredType) == null && !req.requiredType.IsAbstract) { AddComponent(req.requiredType); }
            }
            if (!isAsset && activeInHierarchy) { PlayerLoop.Awake(component); }
            return component;
        }

        public static GameObject Find(string name)
        {
            // Names are matched whole, so a path with slashes finds nothing here, whereas Unity
            // reads slashes as a path down the hierarchy.
            return PlayerLoop.sceneObjects.FirstOrDefault(go => !go.destroyed && go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;
        internal bool awoken;
        internal bool started;

        internal void Attach(GameObject owner) { _gameObject = owner; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this here calls neither OnEnable nor OnDisable, which Unity calls when the value
        /// changes.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { PlayerLoop.ScheduleInvoke(this, methodName, time); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            PlayerLoop.Call(so, "Awake");
            return so;
        }
    }

    /// <summary>Copies GameObject trees with their components, pointing references inside the tree at the copies.</summary>
    internal static class Cloner
    {
        public static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component source && !(source is Transform)) { CopyFields(source, pair.Value, map); }
            }
            if (root.activeInHierarchy) { PlayerLoop.AwakeTree(root); }
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed) { continue; }
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.Attach(copy);
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (Transform child in source.transform) { CopyTree(child.gameObject, copy.transform, map); }
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, public or private, serialized or not, while Unity's
        /// Instantiate carries over only serialized fields; with a map, references to objects in
        /// the cloned tree are swapped for their copies.
        /// </summary>
        public static object CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(source);
                    if (map != null && value is Object o && map.TryGetValue(o, out var mapped)) { value = mapped; }
                    field.SetValue(target, value);
                }
            }
            return target;
        }
    }
}
