/*
 * Renders one object into its own texture. Before culling, it moves that object's hierarchy onto
 * the ImageEffectActive layer and limits the camera to that layer. After rendering, it moves the
 * hierarchy back to ImageEffect and restores the mask. ImageEffectTexture enables this camera and
 * displays its texture.
 */
using UnityEngine;
using Shared.GameObjectExtensions;


namespace Shared
{
	[RequireComponent(typeof(Camera))]
	public class ImageEffectCamera : MonoBehaviour
	{
		[SerializeField] private Vector2 _resolution = new Vector2(0, 0);

		private GameObject _renderObject;
		private int _cullingMask;


		#region Properties

		public bool DidRender { get; private set; }

		public GameObject RenderObject
		{
			get { return _renderObject; }
			set { _renderObject = value; }
		}

		public ImageEffectTexture EffectTexture { get; private set; }

		#endregion



		public void Awake()
		{
			// The camera stays off until ImageEffectTexture enables it, and by default it renders
			// its whole root object.
			GetComponent<Camera>().enabled = false;
			_renderObject = transform.root.gameObject;
		}

		public void init(ImageEffectTexture effectTexture)
		{
			// The resolution components are truncated to integers, and the texture has no depth
			// buffer.
			GetComponent<Camera>().targetTexture = new RenderTexture((int) _resolution.x, (int) _resolution.y, 0);
			EffectTexture = effectTexture;
		}

		public void OnDestroy()
		{
			// Destroying the camera also destroys the object it renders, by default its whole
			// root, and the texture it rendered into.
			Destroy(_renderObject);
			Destroy(GetComponent<Camera>().targetTexture);
		}

		public void OnPreCull()
		{
			_renderObject.SetLayer("ImageEffectActive", true);
			Camera camera = GetComponent<Camera>();
			_cullingMask = camera.cullingMask;
			camera.cullingMask = 1 << LayerMask.NameToLayer("ImageEffectActive");
		}

		public void OnPostRender()
		{
			_renderObject.SetLayer("ImageEffect", true);
			GetComponent<Camera>().cullingMask = _cullingMask;
			DidRender = true;
		}
	}
}
