/*
 * Polls each frame until the static collectable count reaches zero, then ends. SetCollectionCount
 * sets that count and ItemCollectedUi decrements it.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForCollection : ActionBehavior
{
	private static int _collectableCount = 0;
	
	public static int CollectableCount
	{
		get { return _collectableCount; }
		// Decrementing from zero stays at zero.
		set { _collectableCount = Mathf.Clamp(value, 0, int.MaxValue); }
	}
	
	protected override IEnumerator updateAction()
	{
		while (CollectableCount > 0)
		{
			yield return null;
		}
		
		CollectableCount = 0;
		endAction();
	}
}

} // MainGame
