/*
 * Polls each frame until the player status returns an item for the configured key, then ends the
 * action.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForGetItem : ActionBehavior
{
	[SerializeField]
	private string _itemKey;
	
	protected override IEnumerator updateAction()
	{
		PlayerStatus playerStatus = PlayerStatus.Instance;
		
		while (playerStatus.getItem(_itemKey) == null)
		{
			yield return null;
		}
		
		endAction();
	}
}

} // MainGame
