// Stand-in for Unity's player loop: object registry, messages found by name, lifecycle, frame order, destroys, level loads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();   // scene objects, creation order
        internal static List<GameObject> assets = new List<GameObject>();    // prefab objects: no messages, never found
        internal static List<Component> components = new List<Component>();  // scene components, creation order
        internal static List<Component> deferredList = new List<Component>();
        internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static int deferDepth, assetDepth;

        static Engine() { NativePlugin.Init(); }

        // ---- messages: any access, inherited, cached per type ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!cache.TryGetValue(type, out methods)) cache[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (methods.TryGetValue(name, out m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methods[name] = m;
        }

        // Calls the message if the component's type has it; true if it did.
        internal static bool Send(Component c, string name, object arg = null)
        {
            if (c.destroyed) return false;
            var m = Find(c.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
            return true;
        }

        static bool Enabled(Component c) { var b = c as Behaviour; return b == null || b.m_Enabled; }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Refresh(Component c)
        {
            var go = c.go;
            if (c.destroyed || go.isAsset || go.destroying || c.deferred) return;
            bool active = go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || go.destroying) return;
                active = go.activeInHierarchy;
            }
            bool want = active && Enabled(c);
            if (want && !c.onEnabled) { c.onEnabled = true; Send(c, "OnEnable"); }
            else if (!want && c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
            if (!active) Coroutines.StopOwner(c);
        }

        internal static void RefreshTree(GameObject root)
        {
            var list = new List<Component>();
            Collect(root, list);
            foreach (var c in list) Refresh(c);
        }

        static void Collect(GameObject go, List<Component> list)
        {
            list.AddRange(go.components);
            foreach (var child in go.transform.children) Collect(child.gameObject, list);
        }

        // A new component: awakened now, or after the running build, or never (asset).
        internal static void Activate(Component c)
        {
            if (c.go.isAsset) return;
            if (deferDepth > 0) { c.deferred = true; deferredList.Add(c); return; }
            Refresh(c);
        }

        // Runs a builder as a scene file loads: Awake/OnEnable afterwards, in creation order.
        internal static void BuildDeferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            var list = deferredList.ToArray();
            deferredList.Clear();
            foreach (var c in list) c.deferred = false;
            foreach (var c in list) Refresh(c);
        }

        internal static void Broadcast(string name, bool needsStart, object arg = null)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed && (needsStart ? c.started && c.onEnabled : c.awoken && c.go.activeInHierarchy))
                    Send(c, name, arg);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (var c in components.ToArray())
                    if (!c.started && c.onEnabled && !c.destroyed && !DueForDestroy(c)) { c.started = true; any = true; Send(c, "Start"); }
                if (!any) return;
            }
        }

        // As in Unity, a component destroyed (Destroy, no delay) before its first frame gets no Start.
        static bool DueForDestroy(Component c)
        {
            foreach (var p in pendingDestroy)
                if (p.Value <= Time.time && (ReferenceEquals(p.Key, c) || (p.Key is GameObject g && c.go.transform.IsChildOf(g.transform)))) return true;
            return false;
        }

        // ---- one frame ----
        internal static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            // Advanced by the simulated step here; Unity reads it from the real clock.
            Time.realtimeSinceStartup += dt;
            Input.BeginFrame();
            NativePlugin.BeginFrame();
            RunStarts();
            // Runs exactly once per frame with the frame's delta here; Unity runs FixedUpdate on
            // its fixed timestep, zero or more times per frame.
            Broadcast("FixedUpdate", true);
            Physics.Step();
            Broadcast("Update", true);
            Coroutines.Run();
            Broadcast("LateUpdate", true);
            Camera.Render();
            // Destroys are carried out here, after Camera.Render; Unity completes them after the
            // update loop but before rendering.
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            for (int pass = 0; pass < 100 && pendingDestroy.Count > 0; pass++)
            {
                var due = pendingDestroy.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) DestroyNow(p.Key);
            }
            Application.RunPendingLoads();
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null) DestroyTree(go);
            else if (comp is Transform) Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
            else if (comp != null)
            {
                if (comp.onEnabled) { comp.onEnabled = false; Send(comp, "OnDisable"); }
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                Coroutines.StopOwner(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            if (root.destroying || root.destroyed) return;
            var gos = new List<GameObject>();
            Subtree(root, gos);
            foreach (var g in gos) g.destroying = true;
            var list = new List<Component>();
            foreach (var g in gos) list.AddRange(g.components);
            foreach (var c in list) if (c.onEnabled && !c.destroyed) { c.onEnabled = false; Send(c, "OnDisable"); }
            foreach (var c in list) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            foreach (var c in list) { c.destroyed = true; Coroutines.StopOwner(c); }
            foreach (var g in gos) g.destroyed = true;
            root.transform.Attach(null);
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children) Subtree(child.gameObject, list);
        }

        // A new, empty world: every scene object is gone without messages (assets already loaded live on, as in one process).
        internal static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); assets.Clear(); components.Clear(); deferredList.Clear(); pendingDestroy.Clear();
            deferDepth = assetDepth = 0;
            Coroutines.Clear();
            NativePlugin.BeginFrame(true);
        }
    }
}
