/*
 * Shows frame time and frame rate as text in the lower left of the tk2d camera, refreshed about
 * once a second. A debug button toggles the component's enabled flag; disabling it destroys the
 * text object, and the next refresh recreates it. Update counts frames, and once more than the
 * interval has passed on the real-time clock it turns the count into an average.
 */
using TMPro;
using UnityEngine;

using Shared.GameObjectExtensions;

namespace Shared
{
	/// <summary>
	/// DebugManagerからFPS表示の on/off を切り替えられるコンポーネント
	/// </summary>
	public class FpsCounter : MonoBehaviour
	{
		private const string ToggleFpsKey = "Toggle FPS";
		
		private TextMeshPro _textMesh;
		private float _lastInterval;
		private float _updateInterval;
		private int _frameCount;

		public void Awake()
		{
			_updateInterval = 1.0f;
			_lastInterval = Time.realtimeSinceStartup;
			_frameCount = 0;

			// OnDestroy registers null under the same key, which removes this button.
			DebugManager.Instance.setDebugButton(ToggleFpsKey, toggleFps);

			updateTextMesh();
		}

		public void OnDestroy()
		{
			DebugManager.Instance.setDebugButton(ToggleFpsKey, null);
		}

		void toggleFps()
		{
			enabled = !enabled;
		}

		public void OnDisable()
		{
			if (_textMesh)
			{
				DestroyImmediate(_textMesh.gameObject);
			}
		}

		public void Update()
		{
			++_frameCount;

			var timeNow = Time.realtimeSinceStartup;
			if (timeNow > _lastInterval + _updateInterval)
			{
				updateTextMesh();

				// Example: 61 frames over 1.02 s give 59.80 FPS and 16.7 ms; the Max guard keeps
				// the division finite.
				var fps = _frameCount / (timeNow - _lastInterval);
				var ms = 1000.0f / Mathf.Max(fps, 0.00001F);

				_textMesh.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS";

				if (DebugManager.Instance.DidSkipEvent)
				{
					_textMesh.text += "\nSKIPPER";
				}

				_frameCount = 0;
				_lastInterval = timeNow;
			}
		}

		#region private methods

		private void updateTextMesh()
		{
			if (_textMesh == null)
			{
				var obj = new GameObject("FpsCounter");
				// The text object is hidden from the hierarchy and not saved with the scene, so
				// OnDisable destroys it explicitly.
				obj.hideFlags = HideFlags.HideAndDontSave;
				obj.SetLayer("UI", true);

				_textMesh = obj.AddComponent<TextMeshPro>();
				_textMesh.faceColor = new Color(0.5f, 0.5f, 0.5f);
				_textMesh.fontSize = 2.1f;

				var anchor = obj.AddComponent<tk2dCameraAnchor>();
				anchor.AnchorCamera = tk2dCamera.Instance.GetComponent<Camera>();
				anchor.AnchorPoint = tk2dBaseSprite.Anchor.LowerLeft;
				anchor.AnchorOffsetPixels = new Vector2(5, 55);

				var pos = obj.transform.position;
				pos.z = tk2dCamera.Instance.transform.position.z;
				obj.transform.position = pos;

				_textMesh.text = "00.0ms 00.0FPS";
			}
		}

		#endregion private methods
	}
}
