// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines) and
// Transform (hierarchy and positions). Not the engine's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Components take their GameObject from the thread-static constructingOwner when they are
    /// constructed, and pass name and component lookups on to it, answering null or empty when
    /// there is none. Enabling or disabling a live MonoBehaviour goes to Lifecycle, and coroutines
    /// go to Coroutines. Transform keeps local position, rotation and scale and derives world
    /// values through its parent chain; changing the parent keeps the world pose.
    /// </summary>
    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructingOwner;
        internal GameObject owner;

        public Component() { owner = constructingOwner; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner != null ? owner.transform : null; } }

        internal override string GetName() { return owner != null ? owner.name : objectName; }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return owner != null ? owner.GetComponent<T>() : default(T); }
        public Component GetComponent(Type type) { return owner != null ? owner.GetComponent(type) : null; }
        public T GetComponentInChildren<T>() { return owner != null ? owner.GetComponentInChildren<T>() : default(T); }
        public T GetComponentInParent<T>() { return owner != null ? owner.GetComponentInParent<T>() : default(T); }
        public T[] GetComponents<T>() { return owner != null ? owner.GetComponents<T>() : new T[0]; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner != null ? owner.GetComponentsInChildren<T>(includeInactive) : new T[0]; }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                var mb = this as MonoBehaviour;
                if (mb != null && !destroyed) Lifecycle.EnabledChanged(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (destroyed || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        /// <summary>
        /// Internal in this stub, unlike Unity, where lossyScale is a public read-only property.
        /// Here it multiplies the local scales up the parent chain, component by component.
        /// </summary>
        internal Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.PointToWorld(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.PointToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        internal Vector3 PointToWorld(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        internal Vector3 PointToLocal(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                if (value == parentValue) return;
                if (value != null && value.IsChildOf(this)) { Debug.LogError("SetParent: a transform cannot become a child of its own child"); return; }
                var pos = position;
                var rot = rotation;
                var scale = lossyScale;
                Lifecycle.ChangeActivation(gameObject, () => AttachTo(value));
                position = pos;
                rotation = rot;
                var ps = parentValue == null ? Vector3.one : parentValue.lossyScale;
                localScaleValue = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
        }

        // Moves the transform under p (or to the root) without touching its values or sending messages.
        internal void AttachTo(Transform p)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (!IsNull(c) && c.gameObject.objectName == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentValue) if (t == parent) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
