/*
 * Polls each frame until the tap item reference compares equal to null, then ends the action.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForTapItem : ActionBehavior
{
	[SerializeField]
	private TapItem _item;
	
	protected override IEnumerator updateAction()
	{
		while (_item != null)
		{
			yield return null;
		}
		
		endAction();
	}
}

} // MainGame
