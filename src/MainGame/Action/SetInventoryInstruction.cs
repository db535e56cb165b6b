/*
 * Stores the configured item key in the static InventoryMenu.InventoryInstruction.ItemKey when the
 * action runs, replacing any earlier key.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class SetInventoryInstruction : ActionBehavior
{
	[SerializeField]
	private string _itemKey;
	
	protected override IEnumerator updateAction()
	{
		InventoryMenu.InventoryInstruction.ItemKey = _itemKey;
		return null;
	}
}

} // MainGame
