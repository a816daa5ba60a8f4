// Stand-in for Unity's UnityEngine core objects: Object, GameObject, Transform, Component and MonoBehaviour.
// Plain hierarchy, active state and components; the life cycle and frames are driven by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        /// <summary>
        /// The worldPositionStays argument is ignored in this stub: the clone always keeps its
        /// local values under the parent, while Unity, given true, keeps the original's world
        /// position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T t = (T)Engine.Clone(original, null);
            Transform tr = t is GameObject g ? g.transform : (t as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return t;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T t = Instantiate(original, position, rotation);
            Transform tr = t is GameObject g ? g.transform : (t as Component)?.transform;
            if (tr != null) tr.SetParent(parent, true);
            return t;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.AllSceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components) if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
        /// <summary>
        /// For an object that has a parent, this stub marks the root of its hierarchy, while Unity
        /// applies DontDestroyOnLoad only to root objects and warns for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { GameObject g = o as GameObject ?? (o as Component)?.gameObject; if (g != null) g.transform.root.gameObject.keepOnLoad = true; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;      // a prefab held by Resources: no life cycle, not part of the scene
        internal bool lenient;      // made by the stand-in: missing children and components are made on demand
        internal bool keepOnLoad;
        Transform _transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, while Unity gives a plain object a
            // Transform.
            _transform = new RectTransform();
            _transform.Attach(this);
            components.Add(_transform);
            Engine.AddRoot(this);
            if (types != null) foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent) if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }
        internal bool InScene { get { return !_transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now && InScene) Engine.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform) || t == typeof(RectTransform)) return _transform;
            return Engine.CreateComponent(this, t, false);
        }

        internal Component FindComponent(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            Component c = FindComponent(t);
            // On a placeholder object this stub creates a missing component instead of returning
            // null as Unity does.
            if (c == null && lenient && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !AboveHolds(t)) c = Engine.CreateComponent(this, t, true);
            return c;
        }
        // a placeholder inside a game script's object never holds a second one of that script: the caller looks up the parents (FindInParents)
        bool AboveHolds(Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.Assembly == typeof(GameObject).Assembly) return false;
            for (Transform p = transform.parent; p != null; p = p.parent) if (p.gameObject.FindComponent(t) != null) return true;
            return false;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in GetComponentsInChildren<T>(includeInactive)) return t;
            Type ty = typeof(T);
            // On a placeholder this stub also makes a new blank child holding the component, while
            // Unity returns null.
            if (lenient && typeof(Component).IsAssignableFrom(ty) && !ty.IsAbstract && !ty.IsInterface)
                return (T)(object)Engine.CreateComponent(Engine.MakeBlank(ty.Name, transform), ty, true);
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform ch in g.transform.children.ToArray()) Collect(ch.gameObject, list, inactive);
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public bool CompareTag(string t) { return tag == t; }

        public static GameObject Find(string name) { return Engine.FindByPath(name); }
        public static GameObject FindWithTag(string tag) { return Engine.AllSceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        GameObject _go;
        internal void Attach(GameObject g) { _go = g; }
        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go == null ? null : _go.transform; } }
        public override string name { get { return _go == null ? base.name : _go.name; } set { if (_go != null) _go.name = value; else base.name = value; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return _go.GetComponent(t); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public bool CompareTag(string t) { return _go.tag == t; }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i)
        {
            // a blank placeholder has the children that a full prefab would have (as transform.Find makes them)
            if (gameObject.lenient) while (children.Count <= i) Engine.MakeBlank("child" + children.Count, this);
            return children[i];
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this); else Engine.RemoveRoot(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else Engine.AddRoot(gameObject);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (gameObject.InScene && was != now) Engine.ActiveChanged(gameObject, now);
        }

        /// The parents' scales apply (a canvas scale maps world units to its pixels); their rotations don't.
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Times(localPosition, _parent.lossyScale); }
            set { localPosition = _parent == null ? value : Unscale(value - _parent.position, _parent.lossyScale); }
        }
        static Vector3 Times(Vector3 v, Vector3 s) { return new Vector3(v.x * s.x, v.y * s.y, v.z * s.z); }
        static Vector3 Unscale(Vector3 v, Vector3 s) { return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z); }
        public Vector3 eulerAngles
        {
            // World Euler angles are the parent's and the local ones added axis by axis, unlike
            // Unity, which composes the rotations; the two give the same rotation only when both
            // turn about the same single axis.
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }
        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = _parent; t != null; t = t._parent) s = Times(s, t.localScale);
                return s;
            }
        }
        /// <summary>
        /// Adds the angles to the local Euler angles, unlike Unity, which composes the new turn
        /// with the current rotation; the results match only when both turn about the same single
        /// axis.
        /// </summary>
        public void Rotate(Vector3 euler) { localEulerAngles = localEulerAngles + euler; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        /// Moves along the object's own axes (Unity's Space.Self): the Euler rotation applied z, then x, then y; in world units.
        public void Translate(Vector3 v)
        {
            Vector3 e = eulerAngles * (float)(Math.PI / 180);
            float cz = (float)Math.Cos(e.z), sz = (float)Math.Sin(e.z), cx = (float)Math.Cos(e.x), sx = (float)Math.Sin(e.x), cy = (float)Math.Cos(e.y), sy = (float)Math.Sin(e.y);
            v = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
            v = new Vector3(v.x, v.y * cx - v.z * sx, v.y * sx + v.z * cx);
            v = new Vector3(v.x * cy + v.z * sy, v.y, -v.x * sy + v.z * cy);
            localPosition = localPosition + (_parent == null ? v : Unscale(v, _parent.lossyScale));
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            // A root object keeps its place here, while Unity reorders root objects within the
            // scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(i, _parent.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (next == null)
                {
                    // A placeholder makes a missing child here instead of returning null as Unity
                    // does; a name ending in "(Clone)" still gives null.
                    if (!t.gameObject.lenient || part.EndsWith("(Clone)")) return null;
                    next = Engine.MakeBlank(part, t).transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
