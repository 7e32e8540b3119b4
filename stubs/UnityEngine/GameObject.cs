// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, Find, SendMessage).
// Not the engine's code; written from what the game calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        private readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objectName = name ?? string.Empty;
            transformValue = (Transform)AttachNew(typeof(Transform));
            Engine.RegisterGameObject(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformValue; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformValue; t != null; t = t.parentValue)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            Lifecycle.ChangeActivation(this, () => activeSelfValue = value);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) { Debug.LogError("AddComponent on a destroyed GameObject"); return null; }
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType);
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here; Unity also adds the
                // second and third types the attribute names.
                var needed = req.m_Type0;
                if (needed != null && !needed.IsAbstract && needed != typeof(Transform) && GetComponent(needed) == null)
                    AddComponent(needed);
            }
            var c = AttachNew(componentType);
            var mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) Lifecycle.Wake(mb);
            return c;
        }

        // Creates the component and attaches it without running any of its messages.
        internal Component AttachNew(Type type)
        {
            Component c;
            var previous = Component.constructingOwner;
            Component.constructingOwner = this;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.constructingOwner = previous; }
            c.owner = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) Engine.RegisterBehaviour(mb);
            return c;
        }

        internal static bool Matches(Component c, Type type) { return !IsNull(c) && type.IsInstanceOfType(c); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (Matches(c, type)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (Matches(c, typeof(T))) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (Matches(c, typeof(T))) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, typeof(T), includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (Matches(c, type)) list.Add((T)(object)c);
            foreach (var child in go.transform.children.ToArray()) CollectInChildren(child.gameObject, type, includeInactive, list);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parentValue)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // ---- find / messages ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.objectName == name && (!name.StartsWith("/") || go.transform.parentValue == null)) return go;
                }
                else if (go.transform.parentValue == null && go.objectName == first)
                {
                    var t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method of that name (any visibility; no parameter, or one that takes value)
        /// on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The receivers are called even when the object is inactive; Unity sends no message to
            // an inactive object.
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (IsNull(mb)) continue;
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo found = null;
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                        {
                            found = m;
                            if (ps.Length == 1) break;
                        }
                    }
                    if (found == null) continue;
                    received = true;
                    Lifecycle.Call(mb, found, found.GetParameters().Length == 0 ? null : new[] { value });
                    break;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
