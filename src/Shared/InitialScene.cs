using Shared;
using UnityEngine;
using System.Collections;
using System.IO;

namespace Shared
{
	[ExecuteInEditMode()]
	public class InitialScene : Scene
	{
		public override void Awake()
		{
			if (Application.isPlaying)
			{
				// True when the room queue is empty; read before base.Awake, which loads any
				// queued rooms.
				bool shouldLoadUi = SingletonBehavior<RoomManager>.Instance.getQueuedRoomCount() == 0;
			
				base.Awake();

				// Only with nothing queued is the UI room requested here, so a queued set is not
				// given a second UI room.
				if (shouldLoadUi)
				{
					SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(Application.loadedLevelName, "Ui",
	                                                      DefaultUiScene.OnUiRoomLoaded));
				}

				// The next level loads only after the expansion download reports finished, checked
				// once per frame.
				StartCoroutine(waitForExpansion());
			}
			else
			{
				// on the first awake call after pressing play,
				// unity is show a preview scene but the callstack
				// shows it's really run this scene's update.
				// if this is a preview scene neither of the functions
				// that toggle test level will be called
				AppTool.IsUnityBuilding = !AppTool.IsUnityBuilding;
				clearAndroidBinFolder ();
			}
		}

		private void clearAndroidBinFolder()
		{
			// Only runs while a build is in progress; deletes the exported Android data folder
			// recursively when it exists.
			if (AppTool.IsUnityBuilding)
			{
				string folderToDelete = Application.dataPath + "/../Builds/Android/UnityExport/assets/bin/Data";
				if (Directory.Exists(folderToDelete))
					Directory.Delete(folderToDelete, true);
			}
		}

		protected IEnumerator waitForExpansion()
		{
			while(NativeTool.GetIsDownloadingExpansion())
			{
				yield return null;
			}

			onExpansionFilesDownloaded();
		}

		protected override RoomManager.RoomDelegate getQueueRoomsCallback()
		{
			return DefaultUiScene.OnUiRoomLoaded;
		}

		protected virtual void onExpansionFilesDownloaded()
		{
			loadNextLevel();
		}

		protected void loadNextLevel()
		{
			// Index 1 is the scene after this one in the build settings list.
			Application.LoadLevel(1); // scene after the initial one in the scenes list
		}
	}
}
