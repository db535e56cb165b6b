/*
 * Moves the monitor room found above the effect camera onto the monitor: it takes the monitor's
 * rotation, is parented 0.01 units along local -Z, and has its local scale multiplied by the
 * configured factor. It is then set to the Default layer.
 */
using Shared;
using System.Collections;
using UnityEngine;
using Monitor;
using Shared.GameObjectExtensions;

namespace MainGame
{

public class ShowMonitorInScene : ActionBehavior
{
	[SerializeField]
	private ImageEffectTexture _monitor;
	
	[SerializeField]
	private float _scale;
	
	protected override IEnumerator updateAction()
	{
		MonitorRoom monitorRoom = _monitor.EffectCamera.GetComponentInParent<MonitorRoom>();
		monitorRoom.transform.rotation = _monitor.transform.rotation;
		monitorRoom.transform.parent = _monitor.transform;
		monitorRoom.transform.localPosition = Vector3.forward * -0.01f;
		monitorRoom.transform.localScale *= _scale;
		
		monitorRoom.gameObject.SetLayer("Default", true);
		
		return null;
	}
}

} // MainGame
