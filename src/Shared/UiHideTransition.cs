/*
 * Deactivates stack objects on doTransition and reactivates them on undoTransition, walking from
 * the end of the list backwards and stopping after the first entry whose own transition is a
 * UiHideTransition, so entries before it are left alone.
 */
using System.Collections.Generic;

namespace Shared
{
	public class UiHideTransition : UiTransition
	{
		public UiHideTransition()
		{
		}

		public override void doTransition(List<UiObjectPushInfo> objectStack)
		{
			hideStackObjects(objectStack, true);
		}

		public override void undoTransition(List<UiObjectPushInfo> objectStack)
		{
			hideStackObjects(objectStack, false);
		}

		private void hideStackObjects(List<UiObjectPushInfo> objectStack, bool shouldHide)
		{
			for (var i = objectStack.Count - 1; i >= 0; i--)
			{
				var objectPushInfo = objectStack[i];
				objectPushInfo.UiObject.gameObject.SetActive(!shouldHide);

				var transition = objectPushInfo.Transition;

				if (transition is UiHideTransition)
				{
					break;
				}
			}
		}
	}
}
