/*
 * Sets WaitForCollection's shared collectable counter; that property clamps a negative value to
 * zero.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class SetCollectionCount : ActionBehavior
{
	[SerializeField]
	private int _count;
	
	protected override IEnumerator updateAction()
	{
		WaitForCollection.CollectableCount = _count;
		return null;
	}
}

} // MainGame
