// Stand-in for Unity's device services: on-screen keyboard (the host types into it), SystemInfo, QualitySettings, WWW (file:// reads), AssetBundle.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0 }

    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        // Host side: the keyboard opened last, for the host to type into and close (active = false, with done or wasCanceled).
        public static TouchScreenKeyboard Current { get; private set; }

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
        {
            return Current = new TouchScreenKeyboard { text = text ?? string.Empty, active = true };
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
    }

    public static class QualitySettings
    {
        // Nothing is drawn, so a quality level changes nothing.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }

    // Reads file:// URLs at once; other schemes end with an error (there is no network here).
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { error = "Unsupported URL: " + url; return; }
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes != null ? Encoding.UTF8.GetString(bytes) : string.Empty; } }
        public void Dispose() { }
    }

    // Bundle contents are not read here (the game loads none it uses).
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { assetBundle = new AssetBundle() };
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
