// Stand-in for Unity's GameObject: active state, layer, tag, components, Find, SendMessage, primitives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Cube = 3, Quad = 5 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroyOnLoad, destroying;
        readonly Transform t;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            (isAsset ? Engine.assets : Engine.objects).Add(this);
            t = (Transform)Attach(new Transform());
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here; Unity logs an error for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { var p = t.parentInternal; return active && (p == null || p.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            Engine.Activate(c);
            return c;
        }
        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (!isAsset) Engine.components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return Cast<T>(Gather(typeof(T), 0, true)); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return First<T>(Gather(typeof(T), 1, includeInactive)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(Gather(typeof(T), 1, includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Gather(type, 1, includeInactive).ToArray(); }
        public T GetComponentInParent<T>() { return First<T>(Gather(typeof(T), 2, false)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Cast<T>(Gather(typeof(T), 2, includeInactive)); }

        static T First<T>(List<Component> l) { return l.Count > 0 ? (T)(object)l[0] : default(T); }
        static T[] Cast<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        // mode 0: this object; 1: this and descendants (depth first); 2: this and ancestors.
        List<Component> Gather(Type type, int mode, bool includeInactive)
        {
            var result = new List<Component>();
            if (mode == 1) Down(this, type, includeInactive, result);
            else
                for (var g = this; g != null; g = mode == 2 && g.t.parentInternal != null ? g.t.parentInternal.gameObject : null)
                    if (includeInactive || g.activeInHierarchy) Own(g, type, result);
            return result;
        }
        static void Own(GameObject g, Type type, List<Component> result)
        {
            foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
        }
        static void Down(GameObject g, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            Own(g, type, result);
            foreach (var child in g.t.children.ToArray()) Down(child.gameObject, type, includeInactive, result);
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (Engine.Send(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        // ---- statics ----
        // By name, or by path "a/b" ("/a/b" from a root); active scene objects only.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var at = go.t;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    at = at.parentInternal;
                    if (at == null || at.name != parts[i]) break;
                }
                if (i >= 0 && parts[i] != "") continue;
                if (fromRoot && at.parentInternal != null) continue;
                return go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            // Both primitives get a BoxCollider and no MeshFilter here; Unity gives each a
            // MeshFilter, and gives a Quad a MeshCollider instead.
            var box = go.AddComponent<BoxCollider>();
            if (type == PrimitiveType.Quad) box.size = new Vector3(1f, 1f, 0f);
            return go;
        }
    }
}
