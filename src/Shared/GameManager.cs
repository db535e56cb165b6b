/*
 * Cross-scene singleton that owns the local storage and raises an edge-triggered hardware back
 * event. It lets a GameManagerDelegate on AppObject run setup and name the loading scene, runs
 * deferred asset unloading, and saves storage when the app pauses or quits.
 */
using UnityEngine;


namespace Shared
{
	public class GameManager : SingletonBehavior<GameManager>
	{
		public delegate void HardwareButtonDelegate();
		public delegate void AppActiveStateDelegate(bool isActive);


		#region Private Variables

		private bool _backPressed;
		private bool _unloadUnusedAssets;
		private LocalStorage _localStorage;

		#endregion


		#region Events

		public event HardwareButtonDelegate OnClickedHardwareBackButton;
		public static event AppActiveStateDelegate OnAppActiveStateChanged;

		#endregion


		protected override bool getIsCrossSceneBehavior()
		{
			return true;
		}

		protected override void init()
		{
			base.init();
			
			// A single LocalStorage lives as long as this singleton and is saved on every pause
			// and on quit.
			_localStorage = new LocalStorage(string.Empty);

			GameManagerDelegate gameManagerDelegate = SingletonBehavior<AppObject>.Instance.GetComponent<GameManagerDelegate>();
			if (gameManagerDelegate != null)
			{
				gameManagerDelegate.onInit();
			}

			initTouchDisplay();
		}

		private void initTouchDisplay()
		{
			DebugTouchManager debugTouch = SingletonBehavior<AppObject>.Instance.GetComponent<DebugTouchManager>();
			if (debugTouch != null)
			{
				// The touch display starts hidden. Its toggle button only appears in debug builds,
				// because setDebugButton ignores other builds.
				debugTouch.enabled = false;
				DebugManager.Instance.setDebugButton("Toggle Touch Display", () => debugTouch.enabled = !debugTouch.enabled);
			}
		}

		public string getLoadingSceneName()
		{
			string loadingSceneName = null;

			GameManagerDelegate gameManagerDelegate = SingletonBehavior<AppObject>.Instance.GetComponent<GameManagerDelegate>();
			if (gameManagerDelegate != null)
			{
				loadingSceneName = gameManagerDelegate.getLoadingSceneName();
			}

			// Null when AppObject has no delegate or the delegate keeps the default.
			return loadingSceneName;
		}

		public LocalStorage getLocalStorage()
		{
			return _localStorage;
		}

		public void unloadAssetsNextUpdate()
		{
			// Several requests before the next Update result in a single unload.
			_unloadUnusedAssets = true;
		}

		public override void Update()
		{
			base.Update();

			// Require the back button to be released before it fires again
			if (!_backPressed)
			{
				// Unity reports the Android back button as Escape.
				if (Input.GetKey(KeyCode.Escape))
				{
					if (OnClickedHardwareBackButton != null)
					{
						OnClickedHardwareBackButton();
					}
					
					_backPressed = true;
				}
			}
			else if (!Input.GetKey(KeyCode.Escape))
			{
				_backPressed = false;
			}

			if (_unloadUnusedAssets)
			{
				_unloadUnusedAssets = false;
				Resources.UnloadUnusedAssets();
			}
		}

		public void OnApplicationPause(bool pauseStatus)
		{
			Debug.LogFunction();

			if (pauseStatus)
			{
				// Storage is saved before listeners are told the app went inactive.
				_localStorage.save();
				
				if (OnAppActiveStateChanged != null)
				{
					OnAppActiveStateChanged(false);
				}
			}
			else
			{
				if (OnAppActiveStateChanged != null)
				{
					OnAppActiveStateChanged(true);
				}
			}
		}

		public override void OnApplicationQuit()
		{
			Debug.LogFunction();

			base.OnApplicationQuit();

			_localStorage.save();
		}
	}
}
