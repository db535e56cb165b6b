/*
 * Detects debug builds from the native version name. Only in those builds it keeps a table of
 * named debug actions and watches the touch count: five touches open the debug menu room, and four
 * skip the current scene event. The table is handed to DebugMenuUi once its room loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Shared
{
	public class DebugManager : SingletonBehavior<DebugManager>
	{
		/// <summary>
		/// Keyed by button label, so registering an existing name replaces its action.
		/// </summary>
		private Dictionary<string, System.Action> _debugButtons;
		private int _currentTouchCount;


		#region Properties

		public bool IsDebug { get; private set; }
		public bool DidSkipEvent { get; private set; }

		#endregion


		protected override bool getIsCrossSceneBehavior()
		{
			return true;
		}

		protected override void init()
		{
			base.init();

			string versionName = NativeTool.GetVersionName();
			if (!string.IsNullOrEmpty(versionName))
			{
				// The last character of a debug version will be 'd'
				IsDebug = versionName[versionName.Length-1].ToString().ToLower() == "d";
			}

			_debugButtons = new Dictionary<string, System.Action>();
			setDebugButton("Clear Player Prefs", () => { PlayerPrefs.DeleteAll(); PlayerPrefs.Save(); });
		}

		public void setDebugButton(string name, System.Action action)
		{
			// Outside debug builds, registrations and removals are ignored, so callers can
			// register unconditionally.
			if (IsDebug)
			{
				if (action == null)
				{
					_debugButtons.Remove(name);
				}
				else
				{
					_debugButtons[name] = action;
				}
			}
		}

		public void LateUpdate()
		{
			if (IsDebug)
			{
				// Touches are handled only on a frame where the count changes, except in the
				// editor, where this check runs every frame. Within half a second of a level load
				// the stored count is not updated, so a count already held is acted on once that
				// time passes.
				if (Input.touchCount != _currentTouchCount || Application.isEditor)
				{
					if(Time.timeSinceLevelLoad > 0.5f)
					{
						_currentTouchCount = Input.touchCount;
						bool didOpenMenu = false;
						didOpenMenu = _currentTouchCount == 5;
						if(didOpenMenu)
						{
							openDebugMenu();
						}
						else
						{
							bool didSkipEvent = false;
							didSkipEvent = _currentTouchCount == 4;
							if (didSkipEvent)
							{
								DidSkipEvent = true;
								Scene.Current().skipCurrentSceneEvent();
							}
						}
					}
				}
			}
		}

		private void openDebugMenu()
		{
			// Prevents pushing a second menu while one is already on the UI stack.
			if(!SingletonBehavior<UiManager>.Instance.checkIsInStack<DebugMenuUi>())
			{
				SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData("DebugMenu", "Ui", onDebugMenuLoaded));
			}
		}

		private void onDebugMenuLoaded(Room room)
		{
			DebugMenuUi debugMenu = room.GetComponent<DebugMenuUi>();
			debugMenu.init(_debugButtons);
			
			DefaultUiScene.OnUiRoomLoaded(room);
		}
	}
}
