// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform (parenting keeps the world pose),
// Behaviour, MonoBehaviour and ScriptableObject, with Instantiate that clones a hierarchy and remaps references in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && this == null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, position, rotation);

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneHierarchy(go, map);
            copy.name = go.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.ToList())
                if (pair.Key is Component source) Serialization.CopyFields(source, pair.Value, map);
            Engine.Created(copy);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes, false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components)
                if (c is not Transform) map[c] = copy.AddComponentQuiet(c.GetType());
            foreach (var child in source.transform.children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy) && !destroyed;

        public GameObject(string name) : this(name, Type.EmptyTypes, true) { }
        public GameObject(string name, params Type[] types) : this(name, types, true) { }

        internal GameObject(string name, Type[] types, bool register)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
            foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponentQuiet(t);
            if (register) Engine.Created(this);
        }

        internal Component AddComponentQuiet(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddComponentQuiet(type);
            Engine.Added(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, live, started;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        internal virtual void Attach(GameObject go) => owner = go;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.Refresh(gameObject);
            }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = typeof(T).Name;
            Engine.Created(so);
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position; var rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.Refresh(gameObject);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (current == null) return null;
            }
            return current;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        internal new T GetComponentInChildren<T>(bool includeInactive) =>
            SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);

        internal new T GetComponentInParent<T>()
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class RectTransform : Transform { }

    /// <summary>Copies serialized fields (public or [SerializeField]) the way Unity does, remapping references inside a clone.</summary>
    internal static class Serialization
    {
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsDefined(typeof(SerializeField), true)
                        || t.Namespace != "UnityEngine" && f.IsPublic))
                        yield return f;
        }

        public static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                var value = f.GetValue(source);
                if (value == null || value is Object || value is string || value is IList || value.GetType().IsValueType
                    || IsSerializableClass(value.GetType()) && value is not Delegate)
                    f.SetValue(target, CopyValue(value, map));
            }
        }

        static bool IsSerializableClass(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                if (t.IsDefined(typeof(SerializableAttribute), false)) return true;
            return false;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType || value is Delegate || !IsSerializableClass(type)) return type.IsValueType ? value : null;
            var clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
