using Shared.GameObjectExtensions;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Shared
{
	public class ScenePreloader : MonoBehaviour
	{
		[SerializeField]
		List<String> _preloaderScenes;

		[SerializeField]
		GameObject _scenePreloaderDelegate;

		float _startTime;

		ScenePreloaderDelegate _delegate; 

		float _progress;

		AsyncOperation _currentOperation;

		int _loadedSceneCount;

		List<Material> _preloadedMaterials;

		public void Awake()
		{
			_startTime = Time.time;
			_preloadedMaterials = new List<Material>();
			DontDestroyOnLoad(this.gameObject);
			if( _scenePreloaderDelegate != null )
			{
				_delegate = _scenePreloaderDelegate.GetComponentWithType<ScenePreloaderDelegate>();
			}
			if( _preloaderScenes != null )
			{
				if( _delegate != null )
				{
					_delegate.modifyPreloaders( _preloaderScenes );
				}
				if( _preloaderScenes.Count > 0 )
				{
					StartCoroutine(preloadScenes());
				}
			}
		}

		public float getProgress()
		{
			// Capped at 1 because float steps can add up to a bit more.
			return _progress > 1f ? 1f : _progress;
		}

		IEnumerator preloadScenes()
		{
			// Scene loading fills 10% of progress and texture touching fills 90%. With 4 scenes
			// each adds 0.025.
			float progressIncrement = (1f / _preloaderScenes.Count) * .1f;
			// load each scene (for logic) one at a time
			_loadedSceneCount = 0;
			while ( _loadedSceneCount < _preloaderScenes.Count )
			{
				// note that for this to work the file must be added to build settings
				// mostly so the referenced assets are included in the build
				string levelName = "Preloader_" + _preloaderScenes[_loadedSceneCount];

				_currentOperation = Application.LoadLevelAdditiveAsync( levelName );
					
				yield return _currentOperation;
				onSceneDoneLoading();
				_progress += progressIncrement;
				_loadedSceneCount++;
			}
			
			yield return null;
			
			// groom each texture one at a time
			if (_preloadedMaterials.Count > 0)
			{
				progressIncrement = (1f / _preloadedMaterials.Count) * .9f;
				int handledTextures = 0;
				// Touches textures for about 8 ms per frame so frames are not blocked.
				int maxHandleMs = 8;
				while (handledTextures < _preloadedMaterials.Count)
				{
					DateTime startTime = DateTime.UtcNow;
					int milliseconds = 0;
					while (handledTextures < _preloadedMaterials.Count && milliseconds < maxHandleMs)
					{
						// An empty material slot or a material with no main texture has nothing to groom.
						Material material = _preloadedMaterials[handledTextures];
						if (material != null && material.mainTexture != null)
						{
							material.mainTexture.GetInstanceID();
						}
						_progress += progressIncrement;

						// Milliseconds is only the millisecond part, so a pass over one second
						// would wrap. In practice passes stay near 8 ms.
						milliseconds = (DateTime.UtcNow - startTime).Milliseconds;
						handledTextures++;
					}
					
					yield return null;
				}
			}
			
			yield return null;
			
			_progress = 1f;
			_currentOperation = null;
			
			Debug.Log("Preload time: " + (Time.time - _startTime));
		}
		
		private void onSceneDoneLoading()
		{
			GameObject sceneObject = GameObject.Find( _preloaderScenes[_loadedSceneCount] );
			// Hidden and parented here so it survives scene changes with this object, which is
			// kept on load.
			sceneObject.SetActive( false );
			sceneObject.transform.parent = this.transform;

			// save list of assets to groom
			foreach (Renderer rend in sceneObject.GetComponentsInChildren<Renderer>(true))
			{
				foreach(Material mat in rend.sharedMaterials)
				{
					_preloadedMaterials.Add( mat );
				}
			}
		}
	}
}
