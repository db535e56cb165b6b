/*
 * Sizes its object to fill the tk2dCamera screen minus a pixel margin, on Awake and also in the
 * editor. resize() tries tk2dSprite, tk2dBaseSprite and SpriteRenderer in that order and stops at
 * the first that reports success. The tk2dSprite and SpriteRenderer cases, and an object with only
 * a Collider, are handled by scaling the transform, while a sliced or tiled tk2dBaseSprite gets
 * new dimensions and any BoxCollider a new size. Axes flagged by _fixWidth or _fixHeight keep
 * their current value.
 */
using UnityEngine;

namespace Shared
{
	[ExecuteInEditMode]
	public class FullscreenUi : MonoBehaviour
	{
		public bool FixWidth
		{
			get { return _fixWidth; }
			set { _fixWidth = value; }
		}

		public bool FixHeight
		{
			get { return _fixHeight; }
			set { _fixHeight = value; }
		}

		/// <summary>
		/// Margin in pixels, subtracted from the full screen size on both resize paths.
		/// </summary>
		[SerializeField] private Vector2 _margin;
		[SerializeField] private bool _fixWidth = false;
		[SerializeField] private bool _fixHeight = false;

		public void Awake()
		{
			resize();
		}

		private void resize()
		{
			// The && chain short-circuits: a later overload runs only when every earlier one
			// returned false, and the Collider fallback only when all three did.
			if (resize(GetComponent<tk2dSprite>()) == false
				&& resize(GetComponent<tk2dBaseSprite>()) == false
				&& resize(GetComponent<SpriteRenderer>()) == false
				&& GetComponent<Collider>() != null)
			{
				resizeSelf();
			}
		}

		/// <summary>
		/// Returns false without changing anything when the sprite is missing or is neither sliced
		/// nor tiled. Example: a 10 by 6 unit screen at 100 pixels per meter with _margin (20, 10)
		/// gives 9.8 by 5.9 units, so 980 by 590 pixel dimensions and a 10 by 6 collider after
		/// rounding up.
		/// </summary>
		private bool resize(tk2dBaseSprite sprite)
		{
			bool didResize = false;
			var spriteCurrentDimensions = getSpriteDimensions(sprite);

			if (spriteCurrentDimensions != null)
			{
				didResize = true;

				var screenSize = getScreenSizeInUnityUnits();
				var orthographicPixelsPerMeter = tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter;

				var offsetScreenSize = screenSize + _margin / -orthographicPixelsPerMeter;
				var screenSizeInPixels = offsetScreenSize * orthographicPixelsPerMeter;
				screenSizeInPixels.x = Mathf.Ceil(screenSizeInPixels.x);
				screenSizeInPixels.y = Mathf.Ceil(screenSizeInPixels.y);

				if (_fixWidth)
				{
					screenSizeInPixels.x = spriteCurrentDimensions.Value.x;
				}

				if (_fixHeight)
				{
					screenSizeInPixels.y = spriteCurrentDimensions.Value.y;
				}

				setSpriteDimensions(sprite, screenSizeInPixels);

				var boxCollider = sprite.GetComponent<BoxCollider>();

				if (boxCollider != null)
				{
					var colliderSize = offsetScreenSize;
					colliderSize.x = Mathf.Ceil(colliderSize.x);
					colliderSize.y = Mathf.Ceil(colliderSize.y);

					if (_fixWidth)
					{
						colliderSize.x = boxCollider.size.x;
					}

					if (_fixHeight)
					{
						colliderSize.y = boxCollider.size.y;
					}

					boxCollider.size = colliderSize;
				}
			}

			return didResize;
		}

		private bool resize(SpriteRenderer sprite)
		{
			bool didResize = false;

			if (sprite != null)
			{
				didResize = true;
				resizeSelf();
			}

			return didResize;
		}

		private bool resize(tk2dSprite sprite)
		{
			bool didResize = false;

			if (sprite != null)
			{
				didResize = true;
				resizeSelf();
			}

			return didResize;
		}

		private void resizeSelf()
		{
			var screenSize = getScreenSizeInUnityUnits();
			var orthographicPixelsPerMeter = tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter;

			// Unity's parent setter keeps the world transform, so while unparented the scale read
			// below is the world scale, and the scale written here stays the world scale after
			// reparenting.
			var previousParent = transform.parent;
			transform.parent = null;

			var currentScale = (Vector2) transform.localScale;

			// The margin is subtracted after conversion to pixels here, while the sprite path
			// subtracts it in units first; both give the same value.
			var screenSizeInPixels = screenSize * orthographicPixelsPerMeter - _margin;

			screenSizeInPixels.x = Mathf.Ceil(screenSizeInPixels.x);
			screenSizeInPixels.y = Mathf.Ceil(screenSizeInPixels.y);

			if (_fixWidth)
			{
				screenSizeInPixels.x = currentScale.x;
			}

			if (_fixHeight)
			{
				screenSizeInPixels.y = currentScale.y;
			}

			transform.localScale = screenSizeInPixels;

			transform.parent = previousParent;
		}

		private Vector2 getScreenSizeInUnityUnits()
		{
			var screenExtents = tk2dCamera.Instance.ScreenExtents;
			var screenSize = screenExtents.max - screenExtents.min;
			return screenSize;
		}
		
		private void setSpriteDimensions(tk2dBaseSprite sprite, Vector2 dimensions)
		{
			var slicedSprite = sprite as tk2dSlicedSprite;

			if (slicedSprite)
			{
				slicedSprite.dimensions = dimensions;
			}
			else
			{
				var tiledSprite = sprite as tk2dTiledSprite;

				if (tiledSprite)
				{
					tiledSprite.dimensions = dimensions;
				}
			}
		}

		/// <summary>
		/// Null means there is no sprite or it is neither a tk2dSlicedSprite nor a tk2dTiledSprite;
		/// these are the only two types whose dimensions are read here, as in setSpriteDimensions.
		/// </summary>
		private Vector2? getSpriteDimensions(tk2dBaseSprite sprite)
		{
			Vector2? dimensions = null;

			if (sprite)
			{
				var slicedSprite = sprite as tk2dSlicedSprite;

				if (slicedSprite)
				{
					dimensions = slicedSprite.dimensions;
				}
				else
				{
					var tiledSprite = sprite as tk2dTiledSprite;

					if (tiledSprite)
					{
						dimensions = tiledSprite.dimensions;
					}
				}
			}

			return dimensions;
		}
	}
}
