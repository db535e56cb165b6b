/*
 * GameObject extension helpers for stripping copies down to chosen components, looking up
 * components by child name or assignable type, and destroying objects differently in the editor
 * and at play time. They also combine collider and renderer bounds, test frustum visibility, map
 * screen or viewport points onto the plane at the object's depth, fit box or sphere colliders to
 * bounds, and set layers. Several build on each other: CopyWithComponents relies on
 * DestroyChildren, visibility on GetBounds and EncapsulateBounds, and the screen-size and
 * touch-delta helpers on the point conversions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Shared.GameObjectExtensions
{
	public static class GameObjectExtensions
	{
		public static GameObject CopyWithComponents(this GameObject gameObject, params Type[] types)
		{
			var isActive = gameObject.activeSelf;
			// Deactivating the source first makes Instantiate produce an inactive copy, so
			// components that are about to be stripped never run Awake or OnEnable. Both objects
			// get the original active state back at the end.
			gameObject.SetActive(false);

			var targetObject = UnityEngine.Object.Instantiate(gameObject) as GameObject;
			// Children are removed immediately so that the component scan below sees only the
			// copy's own components.
			targetObject.DestroyChildren(true);
			targetObject.name = gameObject.name;
			targetObject.transform.position = gameObject.transform.position;
			targetObject.transform.rotation = gameObject.transform.rotation;
			// A copy made without a parent sits at the scene root, so its local scale is set to
			// the source's world scale to keep the same size.
			targetObject.transform.localScale = gameObject.transform.lossyScale;

			var components = targetObject.GetComponentsInChildren(typeof(Component), true);
			foreach (var component in components)
			{
				if (component is Transform)
					continue;
				// Only exact type matches survive: a subclass of a listed type is destroyed.
				// Transforms are always kept. Destroy is deferred, so removed components still
				// exist until the frame ends.
				var index = Array.FindIndex(types, (type) => { return type == component.GetType(); } );
				if (index < 0)
					UnityEngine.Object.Destroy(component);
			}

			targetObject.SetActive(isActive);
			gameObject.SetActive(isActive);
			return targetObject;
		}

		public static T FindComponentWithType<T>(this GameObject gameObject, string gameObjectName, bool isRecursive=false) where T : MonoBehaviour
		{
			T component = null;
			// Transform.Find checks only the direct children, or a slash path, by name.
			var transform = gameObject.transform.Find(gameObjectName);
			if (transform != null)
				component = transform.GetComponent<T>();

			// The recursive search is depth-first and treats each child in turn as the new root,
			// so the first match in child order wins.
			if (component == null && isRecursive)
			{
				foreach (var child in gameObject.transform)
				{
					component = FindComponentWithType<T>((child as Transform).gameObject, gameObjectName, true);
					if (component != null)
						break;
				}
			}

			return component;
		}
		
		public static T CreateGameObject<T>(GameObject originalObject, string layerName) where T : MonoBehaviour
		{
			var newGameObject = UnityEngine.Object.Instantiate(originalObject) as GameObject;
			// The clone and every child, inactive ones included, move to the named layer before
			// the component is looked up.
			newGameObject.SetLayer(layerName, true);
			var newBehaviorObject = newGameObject.GetComponent<T>();
			Debug.Assert(newBehaviorObject != null, string.Empty);
			return newBehaviorObject;
		}

		public static void AddHideFlags(this GameObject gameObject, HideFlags flags, bool isRecursive=false)
		{
		}
		
		public static void DestroyChildren(this GameObject gameObject, bool isImmediate=false)
		{
			// Children are copied into a list first because destroying them changes the
			// transform's child list while it is being indexed.
			var childCount = gameObject.transform.childCount;
			if (childCount > 0)
			{
				List<GameObject> children = new List<GameObject>();
				for (int i = childCount - 1; i >= 0; --i)
					children.Add(gameObject.transform.GetChild(i).gameObject);
								
				if (isImmediate || AppTool.GetIsEditorRunning())
				{
					// The list holds children in reverse index order, and this loop walks it from
					// the end, so children are destroyed from the first to the last. The second
					// argument also allows destroying assets.
					for (int i = childCount - 1; i >= 0; --i)
						UnityEngine.Object.DestroyImmediate(children[i], true);
				}
				else
				{
					// Destroy only takes effect at the end of the frame, so childCount does not
					// change until then.
					for (int i = childCount - 1; i >= 0; --i)
						UnityEngine.Object.Destroy(children[i]);
				}
			}        
		}
		
		public static void Destroy(this GameObject gameObject)
		{
			// Immediate destruction is used when AppTool.GetIsEditorRunning() is true; otherwise
			// destruction is deferred to the end of the frame.
			if (AppTool.GetIsEditorRunning())
				UnityEngine.Object.DestroyImmediate(gameObject);
			else
				UnityEngine.Object.Destroy(gameObject);
		}
		
		public static bool GetIsVisibleInCamera(this GameObject gameObject, Camera camera, bool isRecursive=false, BoundsHolderFlag holderFlags=BoundsHolderFlag.All)
		{
			var planes = GeometryUtility.CalculateFrustumPlanes(camera);
			// The combined bounds are tested against the six frustum planes. An object without
			// colliders or renderers has a zero-size box at its position, so only its pivot is
			// tested.
			return GeometryUtility.TestPlanesAABB(planes, gameObject.GetBounds(isRecursive, holderFlags));
		}

		private static T[] GetComponents<T>(this GameObject gameObject, bool isRecursive, bool includeInactive=false) where T: Component
		{
			T[] components = null;

			if (isRecursive == true)
			{
				components = gameObject.GetComponentsInChildren<T>(includeInactive);
			}
			else
			{
				// This call resolves to Unity's own GetComponents, not to this overload, because
				// instance methods take precedence over extension methods. The includeInactive
				// flag has no effect on this branch.
				components = gameObject.GetComponents<T>();
			}

			return components;
		}
		
		public static Bounds GetBounds(this GameObject gameObject, bool isRecursive=false, BoundsHolderFlag holderFlags=BoundsHolderFlag.All, bool includeInactive=false)
		{
			// The bounds start as null so that the first box found becomes the start of the union.
			// This keeps the world origin, or any other placeholder, out of the result.
			Bounds? bounds = null;
			// Each flag is tested as a separate bit. Colliders are folded in before renderers.
			if ((holderFlags & BoundsHolderFlag.Collider) == BoundsHolderFlag.Collider)
			{
				foreach (var collider in gameObject.GetComponents<Collider>(isRecursive, includeInactive))
					EncapsulateBounds(ref bounds, collider.bounds);
			}

			if ((holderFlags & BoundsHolderFlag.Renderer) == BoundsHolderFlag.Renderer)
			{
				foreach (var renderer in gameObject.GetComponents<Renderer>(isRecursive, includeInactive))
					EncapsulateBounds(ref bounds, renderer.bounds);
			}

			// If no matching component was found, the result is a zero-size box at the object's
			// position.
			if (bounds == null)
				bounds = new Bounds(gameObject.transform.position, Vector3.zero);
			return bounds.Value;
		}

		private static void EncapsulateBounds(ref Bounds? baseBounds, Bounds addedBounds)
		{
			if (baseBounds == null)
			{
				baseBounds = addedBounds;
			}
			else
			{
				// The added box grows to cover the running total and then replaces it. For
				// example, boxes centred at (0,0,0) and (10,0,0), each size 2, give a box centred
				// at (5,0,0) with size (12,2,2).
				addedBounds.Encapsulate(baseBounds.Value);
				baseBounds = addedBounds;
			}
		}

		public static T GetComponentWithType<T>(this GameObject gameObject) where T : class
		{
			T component = null;
			// This looks only at the object's own components, not its children. The first one that
			// casts to T with 'as' is returned, so T can be an interface, and null comes back when
			// none match.
			var components = gameObject.GetComponents<Component>();
			foreach (var comp in components)
			{
				component = comp as T;
				if (component != null)
					break;						
			}
			return component;
		}

		public static bool GetIsAncestor(this GameObject gameObject, GameObject ancestor)
		{
			var isAncestor = false;
			// The search walks up the parents one level per call. An object is never reported as
			// its own ancestor, and a root object has no ancestors.
			if (gameObject.transform.parent != null)
			{
				if (gameObject.transform.parent == ancestor.transform)
				{
					isAncestor = true;
				}
				else
				{
					isAncestor = GetIsAncestor(gameObject.transform.parent.gameObject, ancestor);
				}
			}
			return isAncestor;
		}

		public static Vector3 ConvertScreenPointToWorld(this GameObject gameObject, Vector2 screenPosition, Camera camera)
		{
			var objectPlaneDistance = (gameObject.transform.position - camera.transform.position);
			// The depth is the object's offset projected on the camera's forward axis, not its
			// straight-line distance, because that is the z that ScreenToWorldPoint expects.
			// Example: a camera at the origin facing +z and an object at (3,0,10) give depth 10.
			var dotDistance = Vector3.Dot(objectPlaneDistance, camera.transform.forward);
			var screenCoordinate = new Vector3(screenPosition.x, screenPosition.y, dotDistance);
			var worldCoordinate = camera.ScreenToWorldPoint(screenCoordinate);
			return worldCoordinate;
		}

		public static Vector3 ConvertViewportPointToWorld(this GameObject gameObject, Vector2 viewportPosition, Camera camera)
		{
			var objectPlaneDistance = (gameObject.transform.position - camera.transform.position);
			var dotDistance = Vector3.Dot(objectPlaneDistance, camera.transform.forward);
			// As with the screen version, the viewport point is placed on the plane through the
			// object, parallel to the view plane.
			var viewportCoordinate = new Vector3(viewportPosition.x, viewportPosition.y, dotDistance);
			var worldCoordinate = camera.ViewportToWorldPoint(viewportCoordinate);
			return worldCoordinate;
		}

		public static Vector3 GetScreenSize(this GameObject gameObject, Camera camera)
		{
			var bottomLeft = gameObject.ConvertViewportPointToWorld(new Vector2(0.0f, 0.0f), camera);
			var topRight = gameObject.ConvertViewportPointToWorld(new Vector2(1.0f, 1.0f), camera);
			// The viewport's bottom-left and top-right corners are mapped onto the object's depth
			// plane. Example: a perspective camera with fieldOfView 60 at depth 10 spans 2 × 10 ×
			// tan 30° ≈ 11.55 units vertically. x and y are the world-axis parts of the
			// corner-to-corner vector, and z is dropped.
			Vector3 size = topRight - bottomLeft;
			size.z = 0.0f;
			return size;
		}
		
		public static void SetColliderBounds(this GameObject gameObject, Bounds bounds)
		{
			var collider = gameObject.GetComponent<Collider>();
			Debug.Assert(collider != null, "Game object does not have collider: " + gameObject.name);
			
			var worldToLocalMatrix = gameObject.transform.worldToLocalMatrix;
			// Multiplying a Vector3 by a Matrix4x4 goes through a Vector4 with w = 0, so it is treated
			// as a direction: the translation is not applied.
			var size = (Vector3)(worldToLocalMatrix * bounds.size);
			var center = (Vector3)(worldToLocalMatrix * bounds.center);
			var position = gameObject.transform.localPosition;
			var scale = gameObject.transform.localScale;
			// Because the translation was not applied, the center is moved back by the local
			// position divided by the local scale, one axis at a time, and by the parent's local
			// position when there is a parent. A zero scale component makes the division give
			// infinity or NaN.
			center -= new Vector3(position.x / scale.x, position.y / scale.y, position.z / scale.z);
			if (gameObject.transform.parent != null)
				center -= gameObject.transform.parent.localPosition;
			
			var boxCollider = collider as BoxCollider;
			if (boxCollider != null)
			{
				boxCollider.size = size;
				boxCollider.center = center;
			}
			else
			{
				var sphereCollider = collider as SphereCollider;
				if (sphereCollider != null)
				{
					// The sphere's radius is half of the largest box extent. Example: size (2,4,1)
					// gives radius 2. Colliders that are neither boxes nor spheres are left
					// unchanged.
					sphereCollider.radius = Mathf.Max(size.z, Mathf.Max(size.x, size.y)) * 0.5f;
					sphereCollider.center = center;
				}
			}
		}

		public static string GetLayerName(this GameObject gameObject)
		{
			return LayerMask.LayerToName(gameObject.layer);
		}
		
		public static void SetLayer(this GameObject gameObject, string layerName, bool isRecursive = false)
		{
			var layer = LayerMask.NameToLayer(layerName);
			if (isRecursive)
			{
				// GetComponentsInChildren includes the object itself and, with true, inactive
				// descendants, so the whole hierarchy moves to the new layer.
				var objects = gameObject.GetComponentsInChildren<Transform>(true);
				foreach (var obj in objects)
					obj.gameObject.layer = layer;
			}
			else
			{
				gameObject.layer = layer;
			}
		}

		public static Vector3 GetDeltaWorldPosition(this GameObject gameObject, TouchData touchData, Camera camera)
		{
			// Both touch positions are mapped onto the same plane at the object's depth, so the
			// difference is the world-space movement at that depth.
			var previousWorldPosition = gameObject.ConvertScreenPointToWorld(touchData.getPreviousPosition(), camera);
			var currentWorldPosition = gameObject.ConvertScreenPointToWorld(touchData.getCurrentPosition(), camera);
			return currentWorldPosition - previousWorldPosition;
		}
	}
}
