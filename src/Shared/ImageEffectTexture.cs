/*
 * Loads a room that contains an ImageEffectCamera and shows that camera's texture on this object's
 * material. Across all instances, visible textures share a static list that rotates once per
 * frame, and only the texture at its front renders. Destroying a texture destroys its camera,
 * which then destroys its rendered object and texture.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Shared
{
	[RequireComponent(typeof(Renderer))]
	public class ImageEffectTexture : MonoBehaviour
	{
		[SerializeField] private string _sceneName;
		[SerializeField] private string _roomName;
		[SerializeField] private bool _isPrefab;

		/// <summary>
		/// The list starts with a null entry that stays in the rotation. With A and B visible, the
		/// front cycles through A, null and B, so each camera renders once every three frames.
		/// </summary>
		private static List<ImageEffectTexture> _activeTextures = new List<ImageEffectTexture> { null };
		/// <summary>
		/// Set by the first visible texture to update in a frame so that the list rotates only once
		/// per frame; cleared in LateUpdate.
		/// </summary>
		private static bool _didUpdateEffectCamera;

		private ImageEffectCamera _effectCamera;


		#region Events

		public event RoomManager.RoomDelegate OnRoomLoaded;

		#endregion


		#region Properties

		public ImageEffectCamera EffectCamera
		{
			get { return _effectCamera; }
		}

		#endregion



		public void Awake()
		{
			loadRoom(_sceneName, _roomName, _isPrefab);
		}

		public void OnDestroy()
		{
			unloadRoom();
			OnRoomLoaded = null;
			_activeTextures.Remove(this);
		}

		private void unloadRoom()
		{
			if (_effectCamera != null)
			{
				Destroy(_effectCamera.gameObject);
				_effectCamera = null;
			}
		}

		public void loadRoom(string sceneName, string roomName, bool isPrefab)
		{
			unloadRoom();

			// Empty arguments fall back to the serialized values. If no room name remains, nothing
			// loads, though the previous camera is still removed.
			if (string.IsNullOrEmpty(sceneName))
			{
				sceneName = _sceneName;
			}

			if (string.IsNullOrEmpty(roomName))
			{
				roomName = _roomName;
			}

			if (!string.IsNullOrEmpty(roomName))
			{
				RoomLoadData roomLoadData = new RoomLoadData(sceneName, roomName, onRoomLoaded) { IsPrefab = isPrefab };
				SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
			}
		}

		public void Update()
		{
			if (_effectCamera != null)
			{
				if (GetComponent<Renderer>().isVisible)
				{
					if (!_activeTextures.Contains(this))
					{
						_activeTextures.Add(this);
					}

					if (!_didUpdateEffectCamera)
					{
						_didUpdateEffectCamera = true;
						ImageEffectTexture activeTexture = _activeTextures[0];
						_activeTextures.RemoveAt(0);
						_activeTextures.Add(activeTexture);
					}

					// A camera that has never rendered is enabled regardless of its turn, so a new
					// texture fills on its first visible frame.
					_effectCamera.GetComponent<Camera>().enabled = _activeTextures[0] == this || !_effectCamera.DidRender;
				}
				else
				{
					_activeTextures.Remove(this);
					_effectCamera.GetComponent<Camera>().enabled = false;
				}
			}
		}

		public void LateUpdate()
		{
			_didUpdateEffectCamera = false;
		}

		private void onRoomLoaded(Room room)
		{
			_effectCamera = room.GetComponentInChildren<ImageEffectCamera>();
			Debug.Assert(_effectCamera != null, "Failed to get image effect camera in room: " + room.name);
			_effectCamera.init(this);
			GetComponent<Renderer>().material.mainTexture = _effectCamera.GetComponent<Camera>().targetTexture;
			room.transform.parent = Scene.Current().transform;

			// Listeners are called for the next finished load only.
			if(OnRoomLoaded != null)
			{
				OnRoomLoaded(room);
				OnRoomLoaded = null;
			}
		}
	}
}
