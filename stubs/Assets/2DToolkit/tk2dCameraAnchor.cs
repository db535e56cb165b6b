// Stand-in for 2D Toolkit's tk2dCameraAnchor: keeps its transform at a corner, edge or centre of
// its camera's screen, shifted by a pixel offset.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] tk2dBaseSprite.Anchor anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
	[SerializeField] Vector2 anchorOffsetPixels = Vector2.zero;
	[SerializeField] Camera anchorCamera;

	public Camera AnchorCamera
	{
		get { return anchorCamera; }
		set { anchorCamera = value; }
	}

	public tk2dBaseSprite.Anchor AnchorPoint
	{
		get { return anchorPoint; }
		set { anchorPoint = value; }
	}

	public Vector2 AnchorOffsetPixels
	{
		get { return anchorOffsetPixels; }
		set { anchorOffsetPixels = value; }
	}

	void Start()
	{
		ForceUpdateTransform();
	}

	void Update()
	{
		ForceUpdateTransform();
	}

	public void ForceUpdateTransform()
	{
		Camera camera = anchorCamera;
		if (camera == null) return;
		int a = (int)anchorPoint; // Lower/Middle/Upper rows of Left, Center, Right.
		float fx = (a % 3) * 0.5f, fy = (a / 3) * 0.5f;
		// The depth from the camera is kept, so only the screen position changes.
		float depth = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
		transform.position = camera.ScreenToWorldPoint(new Vector3(
			fx * Screen.width + anchorOffsetPixels.x, fy * Screen.height + anchorOffsetPixels.y, depth));
	}
}
