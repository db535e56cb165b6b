/*
 * Waits until the player's item for the configured key is completed. An empty key, or an item not
 * held when the action starts, ends the action at once.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForItemDone : ActionBehavior
{
	[SerializeField]
	private string _itemKey;
	
	protected override IEnumerator updateAction()
	{
		if (string.IsNullOrEmpty(_itemKey) == false)
		{
			PlayerStatus playerStatus = PlayerStatus.Instance;
			PlayerItem item = playerStatus.getItem(_itemKey);
			
			if (item != null)
			{
				while (item.DidComplete == false)
				{
					yield return null;
				}
			}
		}
		
		endAction();
	}
}

} // MainGame
