// Stand-in for the engine's native plug-in bridge: when a script assembly first uses the plug-in "shared", the
// engine hands it a callback function (Stub_SetCallbackFunction). The plug-in calls it with a GCHandle to a
// component; the engine sends that component's object the message "call", as UnitySendMessage would, on the
// main thread: at once when called there, else at the start of the next frame.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace UnityEngine
{
    internal static class NativePlugin
    {
        const string Library = "shared";
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate void CallbackFunction(IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate void SetCallbackFunction(IntPtr function);

        static readonly CallbackFunction callback = Callback;   // kept alive: the plug-in holds its pointer
        static readonly ConcurrentQueue<IntPtr> queued = new ConcurrentQueue<IntPtr>();
        static readonly object gate = new object();
        static IntPtr library;
        static int mainThread = -1;

        // Script assemblies (those built against the engine) load "shared" through Resolve.
        internal static void Init()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => Watch(e.LoadedAssembly);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) Watch(assembly);
        }

        static void Watch(Assembly assembly)
        {
            if (assembly.IsDynamic || assembly == typeof(NativePlugin).Assembly) return;
            string engine = typeof(NativePlugin).Assembly.GetName().Name;
            if (!Array.Exists(assembly.GetReferencedAssemblies(), name => name.Name == engine)) return;
            try { NativeLibrary.SetDllImportResolver(assembly, Resolve); }
            catch (InvalidOperationException) { }   // the assembly has a resolver of its own
        }

        static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (name != Library) return IntPtr.Zero;
            lock (gate)
            {
                if (library != IntPtr.Zero) return library;
                IntPtr handle;
                if (!NativeLibrary.TryLoad(name, assembly, searchPath, out handle)) return IntPtr.Zero;
                IntPtr set;
                if (NativeLibrary.TryGetExport(handle, "Stub_SetCallbackFunction", out set))
                    Marshal.GetDelegateForFunctionPointer<SetCallbackFunction>(set)(Marshal.GetFunctionPointerForDelegate(callback));
                return library = handle;
            }
        }

        // Called by the plug-in: no exception may go back into native code.
        static void Callback(IntPtr handle)
        {
            try
            {
                if (mainThread != -1 && Thread.CurrentThread.ManagedThreadId != mainThread) queued.Enqueue(handle);
                else Send(handle);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Send(IntPtr handle)
        {
            var target = handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as Component;
            if (target == null) { Debug.LogWarning("Native callback: no object behind the handle"); return; }
            target.gameObject.SendMessage("call");
        }

        // At the start of each frame, on the thread stepping the frames; a new world drops what was queued.
        internal static void BeginFrame(bool reset = false)
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            IntPtr handle;
            while (queued.TryDequeue(out handle)) if (!reset) Send(handle);
        }
    }
}
