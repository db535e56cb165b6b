// Stand-in for Unity's Application: the build list of host-registered levels, level loading, platform facts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two platforms are defined here, with Unity's values, while Unity's enum lists many
    /// more.
    /// </summary>
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        class Load { public int index; public bool additive; public AsyncOperation op; public bool seen; }

        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        static readonly List<Load> pending = new List<Load>();

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// This is fixed to iPhone here, whereas Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
        public static string dataPath { get { return Host.DataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This always gives false here, unlike Unity, which reports whether it is activated with a
        /// Pro licence.
        /// </summary>
        public static bool HasProLicense() { return false; }

        public static int loadedLevel { get; private set; } = -1;
        public static string loadedLevelName { get; private set; } = "";

        // Sync forms load at the end of this frame; async forms at the end of the next one.
        public static void LoadLevel(string name) { Request(IndexOf(name), name, false, false); }
        public static void LoadLevel(int index) { Request(index, null, false, false); }
        public static void LoadLevelAdditive(string name) { Request(IndexOf(name), name, true, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Request(IndexOf(name), name, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Request(IndexOf(name), name, true, true); }

        static int IndexOf(string name) { return levels.FindIndex(l => l.Key == name); }

        static AsyncOperation Request(int index, string name, bool additive, bool async)
        {
            if (index < 0 || index >= levels.Count)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new Load { index = index, additive = additive };
            if (async) load.op = new AsyncOperation { isDone = false };
            pending.Add(load);
            return load.op;
        }

        // End of frame: runs the loads that are due; an async one is first seen by one frame end, run by the next.
        // (Loads asked for while these run wait for the next frame.)
        internal static void RunPendingLoads()
        {
            var due = pending.FindAll(l => l.op == null || l.seen);
            pending.RemoveAll(due.Contains);
            foreach (var l in pending) l.seen = true;
            foreach (var load in due)
            {
                if (!load.additive)
                {
                    foreach (var go in Engine.objects.ToArray())
                        if (!go.destroyed && go.transform.parentInternal == null && !go.dontDestroyOnLoad
                            && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
                            Engine.DestroyNow(go);
                    loadedLevel = load.index;
                    loadedLevelName = levels[load.index].Key;
                    Time.levelLoadTime = Time.time;
                }
                Engine.BuildDeferred(levels[load.index].Value);
                if (!load.additive) Engine.Broadcast("OnLevelWasLoaded", false, load.index);
                if (load.op != null) load.op.isDone = true;
            }
        }

        internal static void Reset()
        {
            levels.Clear();
            pending.Clear();
            loadedLevel = -1;
            loadedLevelName = "";
        }
    }
}
