// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's lifecycle, Instantiate and Destroy as
// the game's scripts rely on them (see ENGINE.md). Not Unity's code; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A Transform passed here queues its whole GameObject; Unity refuses to destroy a
            // Transform and logs an error instead.
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj is Component c && !(c is Transform) ? c : obj is Component t ? t.gameObject : obj);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original, null);
            GameObject go = clone is GameObject g ? g : ((Component)(object)clone).gameObject;
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            return clone;
        }

        /// <summary>Under a parent the original's local position, rotation and scale are kept.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool loading = Engine.loading;
            Engine.loading = true;
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.SetParentRaw(parent);
            Engine.loading = loading;
            if (!loading && copy.activeInHierarchy) Engine.Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name; Unity appends "(Clone)" to the name of the copied
            // root object.
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            source.transform.CopyTo(copy.transform);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Only public fields are copied, and a value other than an Object, array or generic
            // list is shared with the source; Unity also copies private fields marked
            // SerializeField and gives the copy its own instances of serialized classes.
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.roots.Add(transform);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool activeSelf { get => activeSelf_; internal set => activeSelf_ = value; }
        public bool activeInHierarchy => activeSelf_ && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf_) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Deactivate(this);
            activeSelf_ = value;
            if (value && activeInHierarchy && !Engine.loading) Engine.Activate(this);
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get => enabled_;
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Action update;

        internal void Send(string message)
        {
            MethodInfo m = Engine.Message(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return c;
            }
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c)
        {
            if (c != null) c.stopped = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition_;
        Quaternion localRotation_ = Quaternion.identity;
        Vector3 localScale_ = Vector3.one;

        internal void CopyTo(Transform t)
        {
            t.localPosition_ = localPosition_;
            t.localRotation_ = localRotation_;
            t.localScale_ = localScale_;
            if (this is RectTransform r) ((RectTransform)t).offsetMin = r.offsetMin;
        }

        public Vector3 localPosition { get => localPosition_; set => localPosition_ = value; }
        public Quaternion localRotation { get => localRotation_; set => localRotation_ = value; }
        public Vector3 localScale { get => localScale_; set => localScale_ = value; }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation_ : parentT.rotation * localRotation_;
            set => localRotation_ = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition_ : parentT.TransformPoint(localPosition_);
            set => localPosition_ = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation_ * Vector3.Scale(localScale_, p) + localPosition_;
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation_) * (p - localPosition_);
            return new Vector3(Div(v.x, localScale_.x), Div(v.y, localScale_.y), Div(v.z, localScale_.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentT;
            // Only world position and rotation are kept; Unity's parent setter also changes the
            // local scale so that the world scale stays the same.
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
            }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (worldPositionStays) parent = p; else SetParentRaw(p);
        }

        /// <summary>
        /// Moving an object under an inactive parent, or out from under one, sends no OnDisable or
        /// OnEnable here, while Unity sends them whenever activeInHierarchy changes this way.
        /// </summary>
        internal void SetParentRaw(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched, by whole name; Unity also takes a path such as "a/b"
        /// to reach deeper descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here; Unity reorders it among the scene's root
            // objects.
            if (parentT == null) return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void LookAt(Vector3 target)
        {
            Vector3 f = target - position;
            if (f.magnitude > 1e-6f) rotation = Quaternion.LookRotation(f);
        }

        /// <summary>About the local axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation_ = localRotation_ * Quaternion.Euler(eulers);
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
    }
}
