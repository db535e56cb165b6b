/*
 * Base behaviour that runs per-frame work only while unpaused: Update and FixedUpdate forward to
 * activeUpdate and activeFixedUpdate. triggerOnPause pauses this object and every SceneObject
 * under it, records them in a PausedObjectContainer and deactivates child ActionRoot objects.
 * triggerOnResume reverses what was recorded. Registered state handlers save and reset state on
 * pause and restore it on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shared
{
	[System.Serializable()]
	public class SceneObject : MonoBehaviour {

		private bool _isPaused;

		List<IGameStateHandler> _pauseStateHandlers = new List<IGameStateHandler>();
			
		public virtual void OnDestroy()
		{
		}

		public virtual void Start ()
		{
			_isPaused = false;
		}

		public virtual void Update ()
		{
			if (!_isPaused)
			{
				activeUpdate();
			}
		}

        public virtual void FixedUpdate()
		{
			if (!_isPaused)
			{
				activeFixedUpdate();
			}
		}

		protected void addPausedStateHandler(IGameStateHandler stateHandler)
		{
			_pauseStateHandlers.Add(stateHandler);
		}

		public virtual void activeUpdate()
		{}
		
		public virtual void activeFixedUpdate()
		{}

		public void triggerOnPause()
		{
			// A second pause call does nothing. Children already paused by another object's pause
			// are skipped, so each object is recorded by one container only.
			if (!_isPaused)
			{
				PausedObjectContainer pausedObjectContainer = GetComponent<PausedObjectContainer>();
				if(pausedObjectContainer == null)
				{
					pausedObjectContainer = gameObject.AddComponent<PausedObjectContainer>();
				}

				SceneObject[] sceneObjects = GetComponentsInChildren<SceneObject>(true);
				foreach (SceneObject sceneObject in sceneObjects)
				{
					if(!sceneObject._isPaused)
					{
						pausedObjectContainer.addSceneObject(sceneObject);
						sceneObject._isPaused = true;
						sceneObject.onPause();
					}
				}

				// Without the true argument, only roots on active objects are found, so roots that
				// were already inactive are not recorded and stay inactive on resume.
				ActionRoot[] actionRoots = GetComponentsInChildren<ActionRoot>();
				foreach(ActionRoot actionRoot in actionRoots)
				{
					actionRoot.gameObject.SetActive(false);
					pausedObjectContainer.addActionRoot(actionRoot);
				}
			}
		}

		public void triggerOnResume()
		{
			if (_isPaused)
			{
				PausedObjectContainer pausedObjectContainer = GetComponent<PausedObjectContainer>();
				if(pausedObjectContainer == null)
				{
					// With no container, every paused SceneObject and ActionRoot underneath is
					// resumed, inactive ones included.
					resumeSceneObjects(GetComponentsInChildren<SceneObject>(true));
					resumeActionRoots(GetComponentsInChildren<ActionRoot>(true));
				}
				else
				{
					resumeSceneObjects(pausedObjectContainer.getSceneObjects());
					resumeActionRoots(pausedObjectContainer.getActionRoots());
					// DestroyImmediate removes the container now, so a pause later in the same
					// frame does not pick up the stale lists.
					DestroyImmediate(pausedObjectContainer);
				}
			}
		}

		private void resumeSceneObjects(IEnumerable sceneObjects)
		{
			foreach (SceneObject sceneObject in sceneObjects)
			{
				if(sceneObject != null && sceneObject._isPaused)
				{
					sceneObject._isPaused = false;
					sceneObject.onResume();
				}
			}
		}

		private void resumeActionRoots(IEnumerable actionRoots)
		{
			foreach(ActionRoot actionRoot in actionRoots)
			{
				if(actionRoot != null)
				{
					actionRoot.gameObject.SetActive(true);
				}
			}
		}

		protected virtual void onPause()
		{
			// Each handler saves its state before resetting it, so the saved values can be
			// restored on resume.
			foreach (var stateHandler in _pauseStateHandlers)
			{
				stateHandler.saveGameState();
				stateHandler.resetGameState();
			}
		}

		protected virtual void onResume()
		{
			foreach (var stateHandler in _pauseStateHandlers)
			{
				stateHandler.restoreGameState();
			}
		}

		public bool getIsPaused()
		{
			return _isPaused;
		}

		public float getDistanceFromCamera(Camera camera)
		{
			return (this.gameObject.transform.position - camera.transform.position).magnitude;
		}
	}
}
