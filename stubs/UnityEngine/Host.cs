// The host's side (not Unity API): what Unity's player would do — levels, prefabs, scene building, frames, input, quit/pause.
using System;

namespace UnityEngine
{
    public static class Host
    {
        static string playerPrefsPath;

        public static string DataPath { get; set; }
        public static string PlayerPrefsPath { get { return playerPrefsPath; } set { playerPrefsPath = value; PlayerPrefs.Reset(); } }
        public static event Action<string> OnLog;
        internal static void RaiseLog(string line) { var handler = OnLog; if (handler != null) handler(line); }

        public static void AddResourceFolder(string folder) { Resources.folders.Add(folder); }

        public static void Reset()
        {
            Engine.Reset();
            Application.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
        }

        public static void RegisterLevel(string name, Action build) { Application.levels.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build)); }
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build) { Resources.prefabBuilders[resourcePath] = build; }
        public static void Build(Action build) { Engine.BuildDeferred(build); }
        public static void SetField(Object target, string fieldName, object value) { Serialization.SetField(target, fieldName, value); }

        public static void Step(float deltaTime = 1f / 30f) { Engine.Step(deltaTime); }
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Engine.Step(deltaTime);
        }

        public static void SetTouches(params Touch[] touches) { Input.hostTouches.Clear(); Input.hostTouches.AddRange(touches); }
        public static void Touch(Vector2 screenPoint, TouchPhase phase, int fingerId = 0) { Input.SetTouch(screenPoint, phase, fingerId); }
        public static void Tap(Vector2 screenPoint, float deltaTime = 1f / 30f)
        {
            Input.SetTouch(screenPoint, TouchPhase.Began, 0);
            Engine.Step(deltaTime);
            Input.SetTouch(screenPoint, TouchPhase.Ended, 0);
            Engine.Step(deltaTime);
        }
        public static void SetKeys(string inputString, params KeyCode[] held)
        {
            Input.hostString = inputString ?? "";
            Input.hostKeys = new System.Collections.Generic.HashSet<KeyCode>(held);
        }

        public static void Quit() { Engine.Broadcast("OnApplicationQuit", false); PlayerPrefs.Save(); }
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", false, paused); }
    }
}
