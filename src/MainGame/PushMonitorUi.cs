/*
 * Loads the configured room from the Monitor scene as a prefab, with DefaultUiScene.OnUiRoomLoaded
 * as the callback, without waiting for the load.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame
{

public class PushMonitorUi : ActionBehavior
{
	[SerializeField]
	private string _roomName;

	protected override IEnumerator updateAction()
	{
		RoomLoadData data = new RoomLoadData("Monitor", _roomName, new RoomManager.RoomDelegate(DefaultUiScene.OnUiRoomLoaded));
		data.IsPrefab = true;
		
		SingletonBehavior<RoomManager>.Instance.loadRoom(data);
		
		return null;
	}
}

} // MainGame
