/*
 * Base for scene objects that take touches: each registers itself with the TouchManager singleton
 * in Start, and its virtual callbacks do nothing by default. The default hit test counts a touch
 * only while the object is active in the hierarchy and the screen point, projected to this
 * object's depth from the main camera, falls inside its Collider bounds; priority defaults to 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shared
{
	public abstract class SceneTouchHandler : SceneObject, ITouchHandler
	{
		protected SceneTouchHandler()
		{
		}

		public override void Start()
		{
			base.Start();

			SingletonBehavior<TouchManager>.Instance.addTouchHandler(this);
		}

		public virtual void onTouchesBegan(List<TouchData> touchData)
		{
		}

		public virtual void onTouchesMoved(List<TouchData> touchData)
		{
		}

		public virtual void onTouchesEnded(List<TouchData> touchData)
		{
		}

		public virtual void onTouchesCanceled(List<TouchData> touchData)
		{
		}

		public virtual bool checkCollision(Vector2 position)
		{
			bool collisionOccurred = false;

			if (gameObject.activeInHierarchy)
			{
				var worldPosition = convertScreenPointToWorld(position, Camera.main);

				if (GetComponent<Collider>().bounds.Contains(worldPosition))
				{
					collisionOccurred = true;
				}
			}

			return collisionOccurred;
		}

		/// <summary>
		/// TouchManager tests lower values first and, after a hit, keeps testing only handlers with
		/// the same value.
		/// </summary>
		public virtual int getTouchPriority()
		{
			return 0;
		}

		/// <summary>
		/// Projects the screen point at this object's offset along the camera's forward axis, so the
		/// hit test works with perspective cameras too.
		/// </summary>
		public Vector3 convertScreenPointToWorld(Vector2 screenPosition, Camera camera)
		{
			var offset = transform.position - camera.transform.position;
			var zDistance = Vector3.Dot(offset, camera.transform.forward);
			var screenPoint = new Vector3(screenPosition.x, screenPosition.y, zDistance);
			var worldPosition = camera.ScreenToWorldPoint(screenPoint);

			return worldPosition;
		}
	}
}
