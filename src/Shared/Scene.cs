/*
 * Base class for each scene's root object. On Awake it registers itself as the current scene, runs
 * one-time app setup on the first scene only, loads queued rooms and builds a UI root holding a UI
 * camera. The static Current() searches for a scene when none is registered. It also finds child
 * prefabs by path and can skip or jump within the scene's event tree.
 */
using System.Runtime.InteropServices;
using Shared;
using UnityEngine;
using System.Collections.Generic;
using Shared.GameObjectExtensions;

namespace Shared
{
	[System.Serializable]
	public abstract class Scene : SceneObject, IPrefabSelectorDelegate
	{
        /// <summary>
        /// Native hook: once set, log messages from the native library are routed to DebugLog.
        /// </summary>
        [DllImport ("shared", EntryPoint="Shared_Debug_SetLogFunction")]
        private static extern void Shared_Debug_SetLogFunction(DebugLogDelegate callback);
        private delegate void DebugLogDelegate( string message );
        /// <summary>
        /// Held for the app's life, since native code keeps calling it.
        /// </summary>
        private static DebugLogDelegate _debugLog;

		public ActionBehavior SceneEvents { get{ return _sceneEvents; } }
		
		[SerializeField]
		private GameObject _scenePrefabs;

		[SerializeField]
		private ActionBehavior _sceneEvents;

		[SerializeField]
		private List<GameObject> _preloadedObjects;

		/// <summary>
		/// Set in Awake. Current() falls back to a scene search when this is null, which includes a
		/// destroyed scene, since Unity objects compare equal to null once destroyed.
		/// </summary>
		private static Scene _currentScene;
		/// <summary>
		/// Static, so initFirstScene's setup runs once per app run rather than once per scene.
		/// </summary>
		private static bool _didInitFirstScene;

		private GameObject _rootUi;

		public static Scene Current()
		{
			if(_currentScene == null)
			{
				_currentScene = (Scene)FindObjectOfType(typeof(Scene));
			}
			return _currentScene;
		}

		public static T Current<T>() where T : Scene
		{
			return Current() as T;
		}
		
		public virtual void Awake()
		{
			// Registered first, so Current() returns this scene during the steps below without
			// searching.
			_currentScene = this;

			initFirstScene();
			// The callback comes from getQueueRoomsCallback, which returns null unless a subclass
			// overrides it.
			SingletonBehavior<RoomManager>.Instance.loadQueuedRooms(getQueueRoomsCallback());

			initRootUi();

			if (SingletonBehavior<DebugManager>.Instance.IsDebug)
			{
				gameObject.AddComponent<FpsCounter>();
			}
		}

		protected virtual RoomManager.RoomDelegate getQueueRoomsCallback()
		{
			return null;
		}

		private void initRootUi()
		{
			_rootUi = new GameObject("SceneUi");

			_rootUi.SetLayer("UI", true);

			Object uiCamera = Resources.Load("UiCamera");
			// The UiCamera resource is expected to be a GameObject prefab. If it is missing or of
			// another type, the cast gives null and the next line throws.
			GameObject uiCameraGameObject = Instantiate(uiCamera) as GameObject;
			uiCameraGameObject.name = "UiCamera";
			uiCameraGameObject.transform.parent = _rootUi.transform;
			// Depth-only clearing lets the UI draw on top of what the scene cameras already
			// rendered.
			uiCameraGameObject.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
			SingletonBehavior<UiManager>.Instance.setUiCamera(tk2dCamera.Instance);
		}

		public GameObject getRootUi()
		{
			return _rootUi;
		}

		public virtual void onPrefabSelectorLoaded(PrefabSelector prefabSelector)
		{

		}

		private void initFirstScene()
		{
			if (!_didInitFirstScene)
			{
				_didInitFirstScene = true;

				// these singletons need to be called once in the first scene
				// so that they will be present for all scenes
				SingletonBehavior<GameManager>.Instance.dummyCall();
				SingletonBehavior<UiManager>.Instance.dummyCall();

				// What the device logs goes to the game's log.
				_debugLog = DebugLog;
				Shared_Debug_SetLogFunction(_debugLog);

				Application.targetFrameRate = 60;
				Debug.Log("Screen resolution: " + Screen.currentResolution.width + ", " + Screen.currentResolution.height);

                int defaultLayer = LayerMask.NameToLayer("Default");
                Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("UI"), defaultLayer);
                Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("Ignore"), defaultLayer);
			}
		}

		public GameObject getScenePrefab(string path)
		{
			GameObject result = null;

			if (_scenePrefabs != null)
			{
				// Transform.Find takes a slash-separated path under the prefab holder, for example
				// "Enemies/Bat". The method returns null when the path is missing or no holder is
				// set.
				Transform prefabTransform = _scenePrefabs.transform.Find(path);
				if(prefabTransform != null)
				{
					result = prefabTransform.gameObject;
				}
			}

			return result;
		}

        public void skipToEvent(ActionBehavior behavior)
        {
            if (_sceneEvents != null && behavior != null)
            {
                ActionRoot actionRoot = _sceneEvents.getRoot();
                actionRoot.skipToAction(behavior);
            }
        }

		public void skipCurrentSceneEvent()
		{
			skipSceneEvent(_sceneEvents);
		}

        /// <summary>
        /// Recursive. An inactive event is started by activating it, and a running sequence skips
        /// only its current step. Any other running group, or any active event that is not running,
        /// is destroyed outright.
        /// </summary>
        private void skipSceneEvent(ActionBehavior behavior)
		{
			if (behavior != null)
			{
				if (!behavior.gameObject.activeSelf)
				{
					behavior.gameObject.SetActive(true);
				}
				else if (behavior is ActionGroup && behavior.IsRunning)
				{
					if (behavior is SequenceGroup)
					{
						SequenceGroup sequenceGroup = behavior as SequenceGroup;
						skipSceneEvent(sequenceGroup.CurrentAction);
					}
					else
					{
						Destroy(behavior.gameObject);
					}
				}
				else
				{
					Destroy(behavior.gameObject);
				}
			}
		}

        private static void DebugLog( string message )
        {
            Debug.Log(message);
        }
	}
}
