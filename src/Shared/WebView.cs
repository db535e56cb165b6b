/*
 * Wraps a native web view from the "shared" library, addressed by a handle. OpenUrl and OpenHtml
 * create a GameObject with this component, create the native view, set its content and start a
 * coroutine. That coroutine shows the view and waits until the native side no longer reports a
 * parent, then frees the handle and destroys the object. Update polls the native state each frame,
 * raising OnLoaded, or OnError after which the view is hidden and the object destroyed. OnDestroy
 * raises OnDestroyed, frees the handle and drops all handlers.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

namespace Shared {
    public class WebView : MonoBehaviour {
        public delegate void WebViewDelegate(WebView webview);

        public event WebViewDelegate OnDestroyed;
        public event WebViewDelegate OnError;
        public event WebViewDelegate OnLoaded;

        /// <summary>
        /// A handle from Shared_WebView_New is passed to every other call and is released by
        /// Shared_WebView_Delete.
        /// </summary>
        [DllImport("shared")] static extern System.IntPtr Shared_WebView_New();
        [DllImport("shared")] static extern void Shared_WebView_Delete(System.IntPtr webViewHandle);
        [DllImport("shared")] static extern void Shared_WebView_AddNavigationBar (System.IntPtr webViewHandle, string backButtonTitle, string closeButtonTitle);
        [DllImport("shared")] static extern void Shared_WebView_Show(System.IntPtr webViewHandle);
        [DllImport("shared")] static extern void Shared_WebView_Hide(System.IntPtr webViewHandle);
        [DllImport("shared")] static extern void Shared_WebView_SetUrl(System.IntPtr webViewHandle, string url);
        [DllImport("shared")] static extern void Shared_WebView_SetHtml(System.IntPtr webViewHandle, string html);
        [DllImport("shared")] static extern bool Shared_WebView_GetHasParent(System.IntPtr webViewHandle);
        [DllImport("shared")] static extern int Shared_WebView_GetState(System.IntPtr webViewHandle);
        [DllImport("shared")] static extern void Shared_WebView_EvaluateJavascript(System.IntPtr webViewHandle, string javascript);

        /// <summary>
        /// Zero means there is no native view.
        /// </summary>
        private System.IntPtr _webViewHandle;
        /// <summary>
        /// Last polled state; holds the enum's default until the first poll sees a change.
        /// </summary>
        private WebViewState  _state;

        // open web view with url
        public static WebView OpenUrl(AppText appText) {
            return OpenUrl(appText.ToString());
        }

        public static WebView OpenUrl(string url) {
            GameObject gameObject = new GameObject("WebView");
            WebView webView = gameObject.AddComponent<WebView>();
            
            webView._webViewHandle = Shared_WebView_New();
            Shared_WebView_SetUrl(webView._webViewHandle, url);

            webView.StartCoroutine(Open(webView));

            return webView;
        }

        public static WebView OpenHtml(string html) {
            GameObject gameObject = new GameObject("WebView");
            WebView webView = gameObject.AddComponent<WebView>();
            
            webView._webViewHandle = Shared_WebView_New();
            Shared_WebView_SetHtml(webView._webViewHandle, html);

            webView.StartCoroutine(Open(webView));

            return webView;
        }

        /// <summary>
        /// Destroying the object after the view closes runs OnDestroy, which raises OnDestroyed.
        /// </summary>
        private static IEnumerator Open(WebView webView) {
            yield return webView.StartCoroutine(webView.show());
            GameObject.Destroy(webView.gameObject);
        }

        /// <summary>
        /// OnDestroyed fires before the handle is freed, so its handlers can still reach the native
        /// view; all handlers are cleared afterwards.
        /// </summary>
        public void OnDestroy() {
            if (OnDestroyed != null) {
                OnDestroyed(this);
                OnDestroyed = null;
            }

            deleteWebView();

            if (OnError != null) {
                OnError = null;
            }

            if (OnLoaded != null) {
                OnLoaded = null;
            }
        }
        
        /// <summary>
        /// Zeroing the handle lets show() and OnDestroy both call this while Delete runs only once.
        /// </summary>
        private void deleteWebView() {
            if (_webViewHandle != System.IntPtr.Zero) {
                Shared_WebView_Delete(_webViewHandle);
                _webViewHandle = System.IntPtr.Zero;
            }
        }

        public void Update() {
            // Polling stops once Loaded is reached, so OnLoaded fires at most once per component,
            // and once the handle has been freed.
            if (_state != WebViewState.Loaded && _webViewHandle != System.IntPtr.Zero) {
                // The native int is cast straight to WebViewState.
                WebViewState state = (WebViewState)Shared_WebView_GetState(_webViewHandle);
                if (_state != state) {
                    _state = state;

                    if (state == WebViewState.Error) {
                        if (_webViewHandle != System.IntPtr.Zero) {
                            Shared_WebView_Hide(_webViewHandle);
                        }

                        if (OnError != null) {
                            OnError(this);
                        }

                        // Destroying the object runs OnDestroy, which frees the native handle.
                        GameObject.Destroy(gameObject);
                    }
                    else if (state == WebViewState.Loaded) { 
                        if (OnLoaded != null) {
                            OnLoaded(this);
                        }
                    }
                }
            }
        }

        public void addNavigationBar(string backButtonTitle, string closeButtonTitle) {
            Shared_WebView_AddNavigationBar(_webViewHandle, backButtonTitle, closeButtonTitle);
        }

        /// <summary>
        /// Unlike OpenUrl, the GameObject is not destroyed when the view closes; only the native
        /// handle is freed.
        /// </summary>
        public void show(string url) {
            _webViewHandle = Shared_WebView_New();
            Shared_WebView_SetUrl(_webViewHandle, url);

            StartCoroutine(show());
        }

        /// <summary>
        /// Polls once per frame while the native view still has a parent, then frees the handle.
        /// </summary>
        private IEnumerator show() {
            Shared_WebView_Show(_webViewHandle);

            while(Shared_WebView_GetHasParent(_webViewHandle)) {
                yield return null;
            }

            deleteWebView();

        }

        public WebViewState getState() {
            return _state;
        }

        public void evaluateJavascript(string javascript) {
            Shared_WebView_EvaluateJavascript(_webViewHandle, javascript);
        }
    }
}
