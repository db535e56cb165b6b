// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite)
// and sprite collections: no drawing, they keep colour, sprite name and dimensions.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft = 0, UpperLeft = 6 }

	[SerializeField] Color _color = Color.white;
	[SerializeField] string _spriteName = string.Empty;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public void SetSprite(string spriteName)
	{
		_spriteName = spriteName;
	}

	/// <summary>The mesh a sized sprite draws: its dimensions (pixels) in units, centred, on its MeshRenderer.</summary>
	protected void Build(Vector2 dimensions)
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
		float pixelsPerMeter = tk2dCamera.Instance != null ? tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter : 100f;
		meshRenderer.localBounds = new Bounds(Vector3.zero, new Vector3(dimensions.x, dimensions.y, 0f) / pixelsPerMeter);
	}
}

public class tk2dSprite : tk2dBaseSprite { }

/// <summary>Sliced sprite; dimensions are in pixels.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; Build(_dimensions); }
	}

	void Awake() { Build(_dimensions); }
}

/// <summary>Tiled sprite; dimensions are in pixels.</summary>
public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; Build(_dimensions); }
	}

	void Awake() { Build(_dimensions); }
}
