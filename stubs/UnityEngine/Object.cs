// Stand-in for the Unity engine (UnityEngine): the Object base class (null semantics, Destroy,
// DontDestroyOnLoad, Instantiate, FindObjectOfType). Not the engine's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal int instanceId = ++nextId;
        internal string objectName = string.Empty;
        internal bool destroyed;          // set once Destroy has been carried out
        internal bool destroyRequested;   // Destroy called, waiting for the end of the frame
        internal bool keepOnLoad;         // DontDestroyOnLoad

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? string.Empty; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        /// <summary>
        /// This compares references only, so a destroyed object's Equals(null) gives false here; in
        /// Unity it gives true, matching ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return GetName() + " (" + GetType().FullName + ")"; }

        // ---- destroy ----

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyRequested) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.destroyRequested = true;
            Engine.QueueDestroy(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            var c = target as Component;
            var go = c != null ? c.gameObject : target as GameObject;
            // This stub marks the GameObject whatever its parent; Unity only keeps root
            // GameObjects, or components on them, and warns for a child.
            if (go != null) go.keepOnLoad = true; else target.keepOnLoad = true;
        }

        // ---- find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindLive(type, 1)) return o;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.FindLive(type, int.MaxValue);
            Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = found[i];
            return result;
        }

        // ---- instantiate ----

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                // The stub makes a shallow member copy: every field is copied, serialized or not,
                // and reference fields stay shared with the original, whereas Unity copies through
                // serialization.
                var copy = (Object)original.MemberwiseClone();
                copy.instanceId = ++nextId;
                copy.destroyed = copy.destroyRequested = copy.keepOnLoad = false;
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            var src = go ?? comp.gameObject;
            var clone = CloneHierarchy(src, null, map);
            clone.objectName = src.objectName + "(Clone)";
            clone.transform.localPosition = src.transform.position;
            clone.transform.localRotation = src.transform.rotation;
            clone.transform.localScale = src.transform.localScale;
            foreach (var pair in map)
            {
                var from = pair.Key as Component;
                if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            Lifecycle.ActivateNew(clone);
            return go != null ? (Object)clone : map[comp];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var result = Instantiate(original);
            var c = result as Component;
            var t = c != null ? c.transform : (result as GameObject)?.transform;
            // Position and rotation are set only after Instantiate(original) has returned,
            // including its Lifecycle.ActivateNew step; Unity places the clone before its Awake
            // runs.
            if (t != null) { t.position = position; t.rotation = rotation; }
            return result;
        }

        private static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.objectName);
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.AttachTo(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || IsNull(c)) continue;
                map[c] = go.AttachNew(c.GetType());
            }
            foreach (var child in src.transform.children.ToArray())
                CloneHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    var value = f.GetValue(from);
                    // Collections the engine does not serialize (dictionaries, sets, queues...) stay the copy's own;
                    // a Transform, which lists its children, is a reference.
                    if (value is IEnumerable && !(value is string) && !(value is Array) && !IsList(value) && !(value is Transform)) continue;
                    f.SetValue(to, Remap(value, map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            var array = value as Array;
            if (array != null && array.Rank == 1)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (IsList(value))
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            return value;
        }

        private static bool IsList(object value)
        {
            return value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>);
        }

        internal sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
