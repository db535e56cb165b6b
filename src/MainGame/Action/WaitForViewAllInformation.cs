/*
 * Polls each frame until none of the player's information items is still marked new, then ends the
 * action; an empty item list ends it on the first check.
 */
using Shared;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForViewAllInformation : ActionBehavior
{
	protected override IEnumerator updateAction()
	{
		PlayerStatus playerStatus = PlayerStatus.Instance;
		while (true)
		{
			bool didViewAll = true;
			List<PlayerItem> items = playerStatus.getInformationItems();
			foreach (PlayerItem item in items)
			{
				if (item.IsNew)
				{
					didViewAll = false;
					break;
				}
			}
			
			if (didViewAll)
			{
				break;
			}
			
			yield return null;
		}
		
		endAction();
	}
}

} // MainGame
