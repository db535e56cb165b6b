/*
 * Cross-scene singleton that loads one scene at a time, optionally through a loading scene.
 * loadScene sets a static loading flag, disables touch and raises OnSceneWillLoad. A coroutine
 * then either loads the target directly, or waits for the loading scene to appear and finish its
 * events before loading the target. The flag is cleared one frame after the target load call.
 */
using UnityEngine;
using System.Collections;

namespace Shared
{
	public class SceneLoader : SingletonBehavior<SceneLoader>
	{
		public delegate void SceneLoaderDelegate();
		/// <summary>
		/// Handlers fire once: raiseSceneWillLoad clears the event after raising it, so listeners
		/// must subscribe again for each load.
		/// </summary>
		public event SceneLoaderDelegate OnSceneWillLoad;

		public string NextScene { get; private set; }
		public string PreviousScene { get; private set; }

		private static bool _isLoading;
		/// <summary>
		/// The scene that was current when the load step began. GetIsLoading compares it with
		/// Scene.Current() to notice that the load has finished.
		/// </summary>
		private static Scene _loadingScene;

		/// <summary>
		/// Stays true while quitting. A load flag left from an older scene that still stands is
		/// cleared once the current scene has changed; a destroyed one means the load goes on.
		/// </summary>
		public static bool GetIsLoading(bool shouldCheckScene = true)
		{
			bool isLoading = _isLoading;
			if(AppTool.IsQuitting)
			{
				isLoading = true;
			}
			else if(isLoading && shouldCheckScene && _loadingScene != null && _loadingScene != Scene.Current())
			{
				isLoading = false;
				_isLoading = false;
			}

			return isLoading;
		}

		protected override bool getIsCrossSceneBehavior()
		{
			return true;
		}

		protected override void init ()
		{
			base.init ();
			SingletonBehavior<DebugManager>.Instance.setDebugButton("Load Scene", onLoadSceneClicked);
			SingletonBehavior<DebugManager>.Instance.setDebugButton("Reload Scene", delegate{
				Application.LoadLevel(Application.loadedLevel);
			});
		}

		public void loadScene(AppText scene, bool useLoadingScreen = false)
		{
			loadScene(scene.ToString(), useLoadingScreen);
		}

		public void loadScene(string name, bool useLoadingScreen = false)
		{
			// A call made while a load is in progress is ignored, not queued.
			if (!_isLoading)
			{
				this.NextScene = name;

				string loadingSceneName = SingletonBehavior<GameManager>.Instance.getLoadingSceneName();

				onLoadingBegin();

				// With no loading scene name, or when no loading screen is requested, the target
				// is loaded directly.
				if (loadingSceneName == null || !useLoadingScreen)
				{
					StartCoroutine(waitForNextScene());
				}
				else
				{
					StartCoroutine(waitForLoadingScene());
					// The editor without a Pro license uses the synchronous load. Otherwise the
					// loading scene loads asynchronously while waitForLoadingScene polls for it.
					if (AppTool.GetIsEditorRunning() && !Application.HasProLicense())
					{
						Application.LoadLevel(loadingSceneName);
					}
					else
					{
						Application.LoadLevelAsync(loadingSceneName);
					}
				}
			}
		}

		private void onLoadingBegin()
		{
			Debug.Log("Loading scene: " + NextScene);

			SingletonBehavior<TouchManager>.Instance.cancelCurrentTouch();
			SingletonBehavior<TouchManager>.Instance.enabled = false;
			_isLoading = true;

			raiseSceneWillLoad();

			PreviousScene = Application.loadedLevelName;
		}

		private void raiseSceneWillLoad()
		{
			if (OnSceneWillLoad != null)
			{
				OnSceneWillLoad();
				OnSceneWillLoad = null;
			}
		}

		private void onLoadingEnd()
		{
			_isLoading = false;
			SingletonBehavior<TouchManager>.Instance.enabled = true;
		}

		IEnumerator waitForNextScene()
		{
			_loadingScene = Scene.Current();
			Application.LoadLevel(NextScene);
			// LoadLevel completes at the end of the frame it is called in, so one frame later the
			// target scene is in place.
			yield return null;
			_loadingScene = null;

			onLoadingEnd();
		}
		
		IEnumerator waitForLoadingScene()
		{
			Scene currentScene = Scene.Current();
			_loadingScene = currentScene;
			// Scene.Current() changes once the loading scene's Scene has awoken and registered
			// itself.
			while (currentScene == Scene.Current())
			{
				yield return null;
			}
			_loadingScene = Scene.Current();
			yield return null; // wait one more for new scene to initialize
			
			// continue to wait until loading scene's event is done
			Scene loadingScene = Scene.Current();
			while (loadingScene.SceneEvents != null && !loadingScene.SceneEvents.IsDone)
			{
				yield return null;
			}

			// The loading scene is left as well, so its handlers run before the target loads.
			raiseSceneWillLoad();
			StartCoroutine(waitForNextScene());
		}

		private void onLoadSceneClicked()
		{
			StartCoroutine(loadScene());
		}

		private IEnumerator loadScene()
		{
			bool didHideInput = TouchScreenKeyboard.hideInput;
			TouchScreenKeyboard.hideInput = false;

			TextInputView textInputView = gameObject.AddComponent<TextInputView>();
			textInputView.open(null);

			// wait for textinput to be closed
			while(textInputView.IsOpened)
			{
				yield return null;
			}

			int sceneNumber;
			// Input that is not a number loads nothing. The number is used as a build-settings
			// scene index.
			if (int.TryParse(textInputView.getText(), out sceneNumber))
			{
				PreviousScene = Application.loadedLevelName;
				Application.LoadLevel(sceneNumber);
			}

			Destroy(textInputView);

			// Restores the keyboard setting saved before the prompt opened.
			TouchScreenKeyboard.hideInput = didHideInput;
		}
	}
}
