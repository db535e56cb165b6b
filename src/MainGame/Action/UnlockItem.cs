/*
 * Calls unlock on the assigned tap item when run; an unassigned item throws.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class UnlockItem : ActionBehavior
{
	[SerializeField]
	private TapItem _item;
	
	protected override IEnumerator updateAction()
	{
		_item.unlock();
		return null;
	}
}

} // MainGame
