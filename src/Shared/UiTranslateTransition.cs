/*
 * Shifts every object in a UI stack by a fixed translation on doTransition and by its negation on
 * undoTransition, so an undo restores the positions. Descendants carrying UiFixedObject, inactive
 * ones included, are moved back by the same amount and keep their world position; a zero
 * translation does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shared
{
	public class UiTranslateTransition : UiTransition
	{
		private Vector3 _translation;

		public UiTranslateTransition() : this(Vector3.zero)
		{
		}

		/// <summary>
		/// Translates along z only.
		/// </summary>
		public UiTranslateTransition(float z) : this(new Vector3(0, 0, z))
		{
		}

		public UiTranslateTransition(float x, float y, float z) : this(new Vector3(x, y, z))
		{
		}

		public UiTranslateTransition(Vector3 translation)
		{
			_translation = translation;
		}

		public override void doTransition(List<UiObjectPushInfo> objectStack)
		{
			translateStackObjects(objectStack, _translation);
		}

		public override void undoTransition(List<UiObjectPushInfo> objectStack)
		{
			translateStackObjects(objectStack, -_translation);
		}

		private void translateStackObjects(List<UiObjectPushInfo> objectStack, Vector3 translation)
		{
			if (translation != Vector3.zero)
			{
				for (var i = 0; i < objectStack.Count; i++)
				{
					var uiObject = objectStack[i].UiObject;
					uiObject.transform.position += translation;

					var fixedObjects = uiObject.GetComponentsInChildren<UiFixedObject>(true);

					foreach (UiFixedObject fixedObject in fixedObjects)
					{
						fixedObject.transform.position -= translation;
					}
				}
			}
		}
	}
}
