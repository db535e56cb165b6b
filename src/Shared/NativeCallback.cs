/*
 * Turns a managed action into a pointer that native code can hold. Each instance sits on its own
 * GameObject and is pinned by a GCHandle, and Handle exposes that GCHandle as an IntPtr. When call
 * runs on the creating thread, it invokes the action and destroys the object. On any other thread,
 * call only sets a flag, and Update later acts on it on the main thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace Shared {
	public class NativeCallback : MonoBehaviour {
		private GCHandle _gcHandle;
		private System.Action _callback;
		private bool _callInMainThread;
		private int _mainThreadId;
		
		public IntPtr Handle {
			get { return (IntPtr)_gcHandle; }
		}
		
		public static NativeCallback Create(System.Action callback, bool callInEditor = true) {
			GameObject gameObject = new GameObject("NativeCallback");
			NativeCallback nativeCallback = gameObject.AddComponent<NativeCallback>();
			nativeCallback.init(callback, callInEditor);
			
			return nativeCallback;
		}
		
		private void init(System.Action callback, bool callInEditor) {
			// Keeps this object reachable while native code holds the pointer; the handle is freed
			// in OnDestroy.
			_gcHandle = GCHandle.Alloc(this);
			
			_callback = callback;
			_mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}
		
		private void call() {
			if (_mainThreadId == Thread.CurrentThread.ManagedThreadId) {
				FunctionTool.CallActionSafely(_callback);
				// Destroying the GameObject runs OnDestroy and frees the GCHandle, so the callback
				// is single-use.
				Destroy(gameObject);
			} else {
				_callInMainThread = true;
			}
		}
		
		public virtual void OnDestroy() {
			_gcHandle.Free();
		}
		
		public void Update() {
			if (_callInMainThread) {
				call();
				_callInMainThread = false;
			}
		}
	}
}
