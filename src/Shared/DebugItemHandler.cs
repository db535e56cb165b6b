/*
 * Gives press feedback by darkening every TextMeshPro, tk2d sprite and SpriteRenderer under the
 * object, inactive ones included, while it is held, and restoring them on release or up.
 */
using UnityEngine;
using TMPro;


namespace Shared
{
	public class DebugItemHandler : UiItemHandler
	{
		private bool _didScaleColor;

		private void scaleColor(float scale)
		{
			TextMeshPro[] textComponents = gameObject.GetComponentsInChildren<TextMeshPro>(true);
			foreach (TextMeshPro textComponent in textComponents)
			{
				textComponent.color = textComponent.color.ScaleRgb(scale);
			}
			
			tk2dBaseSprite[] spriteComponents = gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
			foreach (tk2dBaseSprite spriteComponent in spriteComponents)
			{
				spriteComponent.color = spriteComponent.color.ScaleRgb(scale);
			}

			SpriteRenderer[] spriteRendererComponents = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer spriteRendererComponent in spriteRendererComponents)
			{
				spriteRendererComponent.color = spriteRendererComponent.color.ScaleRgb(scale);
			}
		}

		public override void onDown(UiItem item)
		{
			// The 0.5 and 2 factors are reciprocal. The flag lets only one of onRelease and onUp
			// restore after each press, so repeated presses do not drift the colours brighter.
			_didScaleColor = true;
			scaleColor(0.5f);
		}

		public override void onRelease(UiItem item)
		{
			if(_didScaleColor)
			{
				scaleColor(2);
				_didScaleColor = false;
			}
		}

		public override void onUp(UiItem item)
		{
			if(_didScaleColor)
			{
				scaleColor(2);
				_didScaleColor = false;
			}
		}

		public override void onClick(UiItem item) { }
	}
}
