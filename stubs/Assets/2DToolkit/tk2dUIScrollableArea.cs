// Stand-in for 2D Toolkit's tk2dUIScrollableArea (vertical) and its tk2dUIScrollbar: Value (0 to 1)
// moves the content container up by that share of (ContentLength - VisibleAreaLength); the content
// length is measured from the content's colliders, renderers and texts.
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour { }

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;

	[SerializeField] float contentLength = 1f;
	[SerializeField] float visibleAreaLength = 1f;

	float scrollValue;
	bool hasStart;
	Vector3 contentStart;

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; apply(); }
	}

	public float VisibleAreaLength
	{
		get { return visibleAreaLength; }
		set { visibleAreaLength = value; apply(); }
	}

	public float Value
	{
		get { return scrollValue; }
		set { scrollValue = Mathf.Clamp01(value); apply(); }
	}

	void Awake()
	{
		recordStart();
	}

	/// <summary>Height of the active content together with the container's origin, in world units.</summary>
	public float MeasureContentLength()
	{
		if (contentContainer == null) return 0f;
		Bounds all = new Bounds(contentContainer.transform.position, Vector3.zero);
		foreach (Collider collider in contentContainer.GetComponentsInChildren<Collider>())
			if (collider.enabled) all.Encapsulate(collider.bounds);
		foreach (Renderer renderer in contentContainer.GetComponentsInChildren<Renderer>())
			if (renderer.enabled) all.Encapsulate(renderer.bounds);
		foreach (TMPro.TextMeshPro text in contentContainer.GetComponentsInChildren<TMPro.TextMeshPro>())
		{
			if (string.IsNullOrEmpty(text.text)) continue;
			Bounds local = text.bounds;
			Vector3 scale = text.transform.lossyScale, position = text.transform.position;
			all.Encapsulate(position + Vector3.Scale(local.min, scale));
			all.Encapsulate(position + Vector3.Scale(local.max, scale));
		}
		return all.size.y;
	}

	void recordStart()
	{
		if (hasStart || contentContainer == null) return;
		hasStart = true;
		contentStart = contentContainer.transform.localPosition;
	}

	void apply()
	{
		recordStart();
		if (contentContainer == null) return;
		Vector3 position = contentStart;
		position.y += scrollValue * Mathf.Max(0f, contentLength - visibleAreaLength);
		contentContainer.transform.localPosition = position;
	}
}
