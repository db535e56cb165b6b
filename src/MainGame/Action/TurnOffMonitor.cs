/*
 * Fades the monitor's renderer to black over one second, using an InOutSine tween in a newly
 * created sequence group. It polls each frame until the tween is done, then destroys the monitor's
 * children and ends the action.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class TurnOffMonitor : ActionBehavior
{
	[SerializeField]
	private GameObject _monitorObject;
	
	protected override IEnumerator updateAction()
	{
		SequenceGroup actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);
		TweenRendererColor tweenAction = actionGroup.addAction<TweenRendererColor>();
		tweenAction.Duration = 1.0f;
		tweenAction.Target = _monitorObject.GetComponent<Renderer>();
		tweenAction.Color = Color.black;
		tweenAction.EaseType = EaseType.InOutSine;
		
		while (tweenAction.IsDone == false)
		{
			yield return null;
		}
		
		// Destroy the monitor object's children.
		_monitorObject.DestroyChildren();
		
		endAction();
	}
}

} // MainGame
