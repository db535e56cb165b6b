// Stand-in for 2D Toolkit's tk2dCamera: carries its settings and drives the Camera on its object
// as a pixel-perfect orthographic camera (one screen pixel per 1/orthographicPixelsPerMeter units).
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 100f;
}

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera inst;

	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

	/// <summary>The first tk2dCamera awake, or any in the scene when that one is gone.</summary>
	public static tk2dCamera Instance
	{
		get
		{
			if (inst == null) inst = FindObjectOfType<tk2dCamera>();
			return inst;
		}
	}

	public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

	public Camera ScreenCamera
	{
		get
		{
			Camera camera = GetComponent<Camera>();
			return camera != null ? camera : gameObject.AddComponent<Camera>();
		}
	}

	/// <summary>The visible screen in camera-local units, centred on the camera.</summary>
	public Rect ScreenExtents
	{
		get
		{
			float ppm = cameraSettings.orthographicPixelsPerMeter;
			float w = Screen.width / ppm, h = Screen.height / ppm;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	void Awake()
	{
		if (inst == null) inst = this;
		updateCamera();
	}

	void OnEnable()
	{
		updateCamera();
	}

	void Update()
	{
		updateCamera();
	}

	void updateCamera()
	{
		Camera camera = ScreenCamera;
		camera.orthographic = true;
		if (Screen.height > 0) camera.orthographicSize = Screen.height / (2f * cameraSettings.orthographicPixelsPerMeter);
	}
}
