// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour): plain objects with Unity's null, activation and life-cycle rules; no rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) Engine.destroyQueue.Add(go);
            else if (obj is Component c) Engine.destroyQueue.Add(c);
        }
        /// <summary>
        /// A call on a child marks its whole root here, unlike Unity, which only accepts root
        /// objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            copy.transform.parent_ = null;
            if (parent != null) copy.transform.Attach(parent, worldPositionStays);
            else Engine.roots.Add(copy);
            foreach (var c in map.Values.OfType<Component>()) RemapFields(c, map);
            Engine.Refresh(copy);
            return (T)map[original];
        }

        static void RemapFields(object obj, Dictionary<Object, Object> map)
        {
            for (var t = obj.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "<gameObject>k__BackingField") continue;
                    var v = f.GetValue(obj);
                    if (v is Object o) { if (o is object && map.TryGetValue(o, out var m)) f.SetValue(obj, m); }
                    else if (v is Array a)
                    {
                        var n = (Array)a.Clone();
                        for (int i = 0; i < n.Length; i++) if (n.GetValue(i) is Object e && map.TryGetValue(e, out var m)) n.SetValue(m, i);
                        f.SetValue(obj, n);
                    }
                    else if (v is IList l && v.GetType().IsGenericType)
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) n.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
                        f.SetValue(obj, n);
                    }
                    else if (v is Events.UnityEventBase ev) f.SetValue(obj, ev.CloneFor(map));
                }
            }
        }

        internal Object CloneShallow()
        {
            // Every field is copied as it stands, including private, readonly and non-serialized
            // ones, and plain class instances stay shared with the original; Unity's Instantiate
            // copies only serialized fields and deep-copies serializable classes, so the others
            // start at their initial values.
            var o = (Object)MemberwiseClone();
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true, dontDestroy, isAsset;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            transform.Bind(this);
            this.components.Add(transform);
            Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }
        GameObject(bool clone) { }

        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelf_ || t.gameObject.destroyed || (t.parent == null && t.gameObject.isAsset)) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.Bind(this);
            components.Add(c);
            if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            Engine.Refresh(this);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>(GetComponents<T>());
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in Engine.roots.ToList())
            {
                if (!root.activeInHierarchy) continue;
                var found = name.StartsWith("/") ? Match(root.transform, parts, 0) : Search(root.transform, parts);
                if (found != null) return found.gameObject;
            }
            return null;
        }
        static Transform Search(Transform t, string[] parts)
        {
            var m = Match(t, parts, 0);
            if (m != null) return m;
            foreach (Transform c in t) if (c.gameObject.activeSelf && (m = Search(c, parts)) != null) return m;
            return null;
        }
        static Transform Match(Transform t, string[] parts, int i)
        {
            if (t.name != parts[i] || !t.gameObject.activeSelf) return null;
            if (i == parts.Length - 1) return t;
            foreach (Transform c in t) { var m = Match(c, parts, i + 1); if (m != null) return m; }
            return null;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(true) { activeSelf_ = activeSelf_ };
            copy.name = name;
            map[this] = copy;
            foreach (var c in components)
            {
                if (c.destroyed) continue;
                var cc = (Component)c.CloneShallow();
                cc.ResetForClone(copy);
                map[c] = cc;
                copy.components.Add(cc);
                if (cc is Transform tr) copy.transform = tr;
                if (cc is MonoBehaviour mb) Engine.behaviours.Add(mb);
            }
            var kids = transform.children.ToList();
            copy.transform.children = new List<Transform>();
            foreach (var k in kids)
            {
                var kc = k.gameObject.CloneTree(map);
                kc.transform.parent_ = copy.transform;
                copy.transform.children.Add(kc.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal virtual void Bind(GameObject go) { gameObject = go; }
        internal virtual void ResetForClone(GameObject go) { gameObject = go; destroyed = false; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it calls no OnEnable or OnDisable and does not stop Update,
        /// which checks the engine's own enabled state, until something refreshes the object
        /// (SetActive, AddComponent, SetParent, Instantiate); in Unity the setter acts at once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            awoken = enabledState = started = false;
        }
        public static void print(object message) { Debug.Log(message); }
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.timeAsDouble + time });
        }
        /// <summary>
        /// The routine starts and runs to its first yield even when the object is inactive, unlike
        /// Unity, which logs an error and does not start it; here it is only dropped on the next
        /// frame's pass.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        Vector3 localEuler;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// On a root object this does nothing here, where Unity moves it to the top of the scene's
        /// root list.
        /// </summary>
        public void SetAsFirstSibling() { if (parent_ != null) { parent_.children.Remove(this); parent_.children.Insert(0, this); } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Transform Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position; var rot = rotation.eulerAngles3; var scale = lossyScale;
            if (parent_ != null) parent_.children.Remove(this); else Engine.roots.Remove(gameObject);
            parent_ = null;
            if (p != null) Attach(p, false); else Engine.roots.Add(gameObject);
            if (worldPositionStays) { position = pos; rotation = Quaternion.Euler(rot); var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
            Engine.Refresh(gameObject);
        }
        internal void Attach(Transform p, bool worldPositionStays)
        {
            if (worldPositionStays) { SetParent(p, true); return; }
            Engine.roots.Remove(gameObject);
            parent_ = p;
            p.children.Add(this);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        /// <summary>
        /// Only rotation about z enters world positions and child rotations, and lossyScale is a
        /// plain product of scales; the x and y angles are stored but never rotate a point, where
        /// Unity composes full 3D rotations.
        /// </summary>
        float worldZ { get { return (parent_ == null ? 0 : parent_.worldZ) + localEuler.z; } }
        public Vector3 lossyScale
        {
            get { var s = localScale; return parent_ == null ? s : Vector3.Scale(parent_.lossyScale, s); }
        }
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { var w = parent_ == null ? localEuler : localEuler + new Vector3(0, 0, parent_.worldZ); return Quaternion.Euler(w); }
            set { var e = value.eulerAngles3; localEuler = parent_ == null ? e : new Vector3(e.x, e.y, e.z - parent_.worldZ); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var s = Vector3.Scale(lossyScale, p);
            return position + Rotate(s, worldZ);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = Rotate(p - position, -worldZ);
            var s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }
}
