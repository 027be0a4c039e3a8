// Stand-in for the Unity engine's scene objects (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform). It is plain: the host (Unity, here the example or a test)
// builds the objects, sets their fields and sends the lifecycle calls with SendMessage. Components
// get Unity's serializer defaults when added, and again before the editor's "OnValidate".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene objects: a GameObject keeps its components in a list and every
    /// GameObject made goes into one static list, while transforms combine parent position,
    /// rotation and scale into world values. Adding a component, or sending OnValidate, sets null
    /// serialized strings, arrays, lists and [Serializable] class fields to empty or new values;
    /// SendMessage finds a parameterless method of that name by reflection, private ones included,
    /// and rethrows what it throws.
    /// </summary>
    public class Object
    {
        string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Destroy acts at once here; Unity defers destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Component c = obj as Component;
            if (c != null && c.gameObject != null)
                c.gameObject.components.Remove(c);
            GameObject g = obj as GameObject;
            if (g != null)
            {
                // Unity calls OnDestroy on the object and on its children.
                foreach (Transform child in g.transform.children.ToArray())
                    Destroy(child.gameObject);
                g.SendMessage("OnDestroy");
                GameObject.all.Remove(g);
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the target alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Only sets the flag here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        /// <summary>
        /// Unity calls Awake on a new MonoBehaviour of an active object; this stub calls no
        /// lifecycle method.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            Serializer.ApplyDefaults(c, 0);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        /// <summary>This object's and its active children's components of type T.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> found)
        {
            if (!g.activeSelf)
                return;
            foreach (Component c in g.components)
                if (c is T)
                    found.Add((T)(object)c);
            foreach (Transform child in g.transform.children)
                Collect(child.gameObject, found);
        }

        /// <summary>The most recently made object with this tag.</summary>
        public static GameObject FindWithTag(string tag)
        {
            // Inactive objects count here; Unity's FindWithTag returns only active objects and
            // throws for an undefined tag.
            for (int i = all.Count - 1; i >= 0; i--)
                if (all[i].tag == tag)
                    return all[i];
            return null;
        }

        /// <summary>Calls the named method, private ones too, on each component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = null;
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // A component without the method is skipped silently; Unity's default SendMessage
                // logs an error when no component has it.
                if (m == null)
                    continue;
                // The editor deserializes the inspector's values before it calls OnValidate.
                if (methodName == "OnValidate")
                    Serializer.ApplyDefaults(c, 0);
                try { m.Invoke(c, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    /// <summary>Unity's serializer defaults: null strings become "", null arrays and lists empty,
    /// and fields of [Serializable] classes (array elements too) a new instance.</summary>
    static class Serializer
    {
        public static void ApplyDefaults(object target, int depth)
        {
            if (depth > 7)
                return;
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        if (value == null)
                            f.SetValue(target, string.Empty);
                    }
                    else if (ft.IsArray)
                    {
                        if (value == null)
                            f.SetValue(target, value = Array.CreateInstance(ft.GetElementType(), 0));
                        FillElements((IList)value, ft.GetElementType(), depth);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (value == null)
                            f.SetValue(target, value = Activator.CreateInstance(ft));
                        FillElements((IList)value, ft.GetGenericArguments()[0], depth);
                    }
                    else if (IsSerializableClass(ft))
                    {
                        if (value == null)
                            f.SetValue(target, value = Activator.CreateInstance(ft, true));
                        ApplyDefaults(value, depth + 1);
                    }
                }
            }
        }

        static void FillElements(IList list, Type element, int depth)
        {
            if (!IsSerializableClass(element))
                return;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                    list[i] = Activator.CreateInstance(element, true);
                ApplyDefaults(list[i], depth + 1);
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsGenericType;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Keeps the world position and rotation, as Unity's parent setter does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * ScaleBy(p, false);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return ScaleBy(Quaternion.Inverse(rotation) * (p - position), true);
        }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        Vector3 ScaleBy(Vector3 p, bool inverse)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                p = inverse ? new Vector3(p.x / t.localScale.x, p.y / t.localScale.y, p.z / t.localScale.z) : Vector3.Scale(p, t.localScale);
            return p;
        }

        /// <summary>Turns by Euler angles about the object's own axes.</summary>
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }
}
