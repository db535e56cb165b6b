/*
 * Polls each frame until three things hold: no collected-item popup is pending, none is on the UI
 * stack, and every non-document information item is completed. It then ends the action.
 */
using Shared;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForGameDone : ActionBehavior
{
	protected override IEnumerator updateAction()
	{
		PlayerStatus playerStatus = PlayerStatus.Instance;
		while (true)
		{
			// A non-null name means an ItemCollectedUi has not yet started and consumed it.
			bool isDone = ItemCollectedUi.CollectedItemName == null;
			if (isDone)
			{
				isDone = UiManager.Instance.checkIsInStack<ItemCollectedUi>() == false;
				if (isDone)
				{
					List<PlayerItem> items = playerStatus.getInformationItems();
					foreach (PlayerItem item in items)
					{
						if (InventoryMenu.Item.GetIsDocument(item.Key) == false &&
						    item.DidComplete == false)
						{
							isDone = false;
							break;
						}
					}
				}
			}
			
			if (isDone)
			{
				break;
			}
			
			yield return null;
		}
		
		endAction();
	}
}

} // MainGame
