// Stand-in for 2D Toolkit's tk2dUIManager: each frame while InputEnabled it takes the touches and
// hit-tests them against the active tk2dUIItems' colliders through the UI
// camera (the nearest one under the point gets the press).
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;

	/// <summary>Camera the UI is seen through; when unset, tk2dCamera.Instance's, else the main camera.</summary>
	[SerializeField] Camera uiCamera;

	bool inputEnabled = true;
	bool autoCreated;
	readonly Dictionary<int, tk2dUIItem> pressed = new Dictionary<int, tk2dUIItem>();

	/// <summary>
	/// The manager in the scene, or else a new one kept across levels (items make sure there is
	/// one); a manager that a level brings later takes over from a made one.
	/// </summary>
	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
			if (instance == null)
			{
				GameObject manager = new GameObject("tk2dUIManager");
				DontDestroyOnLoad(manager);
				instance = manager.AddComponent<tk2dUIManager>();
				instance.autoCreated = true;
			}
			return instance;
		}
	}

	/// <summary>Turning input off ends the presses in progress (OnRelease only).</summary>
	public bool InputEnabled
	{
		get { return inputEnabled; }
		set
		{
			inputEnabled = value;
			if (!value) exitAll();
		}
	}

	void Awake()
	{
		if (instance != null && instance != this && instance.autoCreated)
		{
			Destroy(instance.gameObject);
			instance = this;
		}
		else if (instance == null) instance = this;
	}

	void OnDisable()
	{
		exitAll();
	}

	void Update()
	{
		if (instance != this || !inputEnabled) return;
		if (Input.touchCount > 0)
		{
			foreach (UnityEngine.Touch touch in Input.touches) handle(touch.fingerId, touch.phase, touch.position);
		}
	}

	void handle(int id, TouchPhase phase, Vector2 position)
	{
		tk2dUIItem item;
		if (phase == TouchPhase.Began)
		{
			item = hitTest(position);
			if (item != null)
			{
				pressed[id] = item;
				item.Press();
			}
		}
		else if ((phase == TouchPhase.Ended || phase == TouchPhase.Canceled) && pressed.TryGetValue(id, out item))
		{
			pressed.Remove(id);
			if (item == null) return;
			if (!item.enabled || !item.gameObject.activeInHierarchy) item.Exit();
			else item.Release(phase == TouchPhase.Ended && hitTest(position) == item);
		}
	}

	void exitAll()
	{
		var items = new List<tk2dUIItem>(pressed.Values);
		pressed.Clear();
		foreach (tk2dUIItem item in items)
			if (item != null) item.Exit();
	}

	Camera getCamera()
	{
		if (uiCamera != null) return uiCamera;
		tk2dCamera camera = tk2dCamera.Instance;
		return camera != null ? camera.ScreenCamera : Camera.main;
	}

	/// <summary>The nearest enabled item on a layer the camera sees whose collider covers the point on screen.</summary>
	tk2dUIItem hitTest(Vector2 position)
	{
		Camera camera = getCamera();
		if (camera == null) return null;
		tk2dUIItem best = null;
		float bestDepth = float.MaxValue;
		foreach (tk2dUIItem item in FindObjectsOfType<tk2dUIItem>())
		{
			if (!item.enabled || !item.gameObject.activeInHierarchy) continue;
			if ((camera.cullingMask & (1 << item.gameObject.layer)) == 0) continue;
			Collider collider = item.GetComponent<Collider>();
			if (collider == null || !collider.enabled) continue;
			Bounds bounds = collider.bounds;
			Vector3 lo = bounds.min, hi = bounds.max;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue, depth = float.MaxValue, far = float.MinValue;
			for (int corner = 0; corner < 8; corner++)
			{
				Vector3 p = camera.WorldToScreenPoint(new Vector3(
					(corner & 1) == 0 ? lo.x : hi.x, (corner & 2) == 0 ? lo.y : hi.y, (corner & 4) == 0 ? lo.z : hi.z));
				minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
				minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
				depth = Mathf.Min(depth, p.z); far = Mathf.Max(far, p.z);
			}
			if (far < 0f || position.x < minX || position.x > maxX || position.y < minY || position.y > maxY) continue;
			if (depth < bestDepth)
			{
				best = item;
				bestDepth = depth;
			}
		}
		return best;
	}
}
