// Stand-in for Unity's Object: identity, name, null-when-destroyed, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Unity also names the flag values 4, 16 and 32 (DontSaveInEditor, DontSaveInBuild,
        /// DontUnloadUnusedAsset); this stub leaves them out, though its combined values match
        /// Unity's.
        /// </summary>
        HideInHierarchy = 1, HideInInspector = 2, NotEditable = 8, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject.name : objectName; }
            set { var c = this as Component; if (c != null) c.gameObject.name = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return this == (other as Object); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- Instantiate: copies the whole tree, then awakens it (unless deferred or an asset) ----
        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }

        static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var created = new List<Component>();
            var root = CopyTree(srcGo, null, map, created);
            root.name = srcGo.name + "(Clone)";
            if (pose) { root.transform.localPosition = position; root.transform.localRotation = rotation; }
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) Serialization.CopyFields(pair.Key, pair.Value, map);
            foreach (var c in created) Engine.Activate(c);
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> created)
        {
            var go = new GameObject(src.name);
            go.active = src.active;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) t.Attach(parent);
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                created.Add(copy);
            }
            for (int i = 0; i < st.childCount; i++) CopyTree(st.GetChild(i).gameObject, t, map, created);
            return go;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj, float t = 0f) { if (obj != null) Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj); }

        /// <summary>
        /// Unity honours this only for root GameObjects or components on them and warns for others;
        /// this stub flags any GameObject without that check.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.dontDestroyOnLoad = true;
        }

        // ---- Find (scene objects on active GameObjects only) ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.components)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.components.ToArray())
                if (!c.destroyed && c is T && c.gameObject.activeInHierarchy) list.Add((T)(object)c);
            return list.ToArray();
        }
    }
}
