using Shared;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using System.Collections;
using UnityEngine;
using Monitor;

namespace MainGame.Action
{

public class TurnOnMonitor : ActionBehavior
{
	[SerializeField]
	private GameObject _monitorObject;
	
	[SerializeField]
	private string _monitorRoom;
	
	[SerializeField]
	private string _monitorData;
	
	[SerializeField]
	private bool _isCollectable;

	[SerializeField]
	private GameObject _monitorTurnOnAction;

	private tk2dSprite _monitorImage;
	
	/// <summary>
	/// Loads the room into the monitor, waits until the load callback fires, then clears the old
	/// content and starts the turn-on action.
	/// </summary>
	protected override IEnumerator updateAction()
	{
		// Load the monitor room.
		GameObject roomObject = null;
		ImageEffectTexture effectTexture = _monitorObject.GetComponent<ImageEffectTexture>();
		// The handler is attached on every run; the texture drops it after its one load, so
		// repeated runs do not stack handlers.
		effectTexture.OnRoomLoaded += delegate(Room room)
		{
			roomObject = room.gameObject;
			roomObject.transform.parent = _monitorObject.transform.parent;
			roomObject.name = _monitorObject.name + "Room";
		};
		effectTexture.loadRoom("Monitor", _monitorRoom, true);
		
		// Blocks until the load callback sets roomObject; if the load never calls back, this
		// action never ends.
		while (roomObject == null)
		{
			yield return null;
		}
		
		// Destroy the monitor object's children.
		_monitorObject.DestroyChildren();
		
		// Reset the monitor state.
		MonitorRoom monitorRoom = roomObject.GetComponentInChildren<MonitorRoom>();
		monitorRoom.init(_monitorData, _isCollectable);

		// Turn on the monitor.
		turnOnMonitor();
		
		endAction();
	}
	
	private void turnOnMonitor()
	{
		GameObject monitorActionObject = Instantiate(_monitorTurnOnAction) as GameObject;
		monitorActionObject.transform.parent = _monitorObject.transform;
		monitorActionObject.transform.ResetLocalTransform();
		
		// Assign the relevant monitor objects.
		ActionRoot actionRoot = monitorActionObject.GetComponent<ActionRoot>();
		actionRoot.setObject("MonitorRenderer", _monitorObject.GetComponent<Renderer>());
	}

	/// <summary>
	/// Writes to .material, which gives this renderer its own material instance instead of changing
	/// the shared one.
	/// </summary>
	public void resetMonitorColor()
	{
		_monitorObject.GetComponent<Renderer>().material.color = Color.black;
	}
}

} // MainGame
