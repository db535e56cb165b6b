/*
 * Shows a marker under each finger while debug mode is on. Each frame it polls a TouchInterpreter
 * and keeps a map from finger id to the DebugTouchDisplay created when that touch began. A move
 * repositions the marker. An end removes the entry and hands the marker its shrink animation,
 * after which the marker destroys itself. Nothing is polled while debug mode is off.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Shared
{
	/// <summary>
	/// デバッグ用のタッチトラッキング中に表示する画像を制御するコンポーネント。
	/// </summary>
	public class DebugTouchManager : MonoBehaviour
	{
		[SerializeField]
		float _enlargeTime;

		[SerializeField]
		float _catchUpTime;

		[SerializeField]
		float _shrinkTime;

		/// <summary>
		/// Holds only fingers whose marker is live; an entry exists from the began event to the
		/// ended event.
		/// </summary>
		Dictionary<int, DebugTouchDisplay> _touchDisplayMap;
		TouchInterpreter _touchInterpreter;

		public void Start()
		{
			_touchDisplayMap = new Dictionary<int, DebugTouchDisplay>();
			_touchInterpreter = new TouchInterpreter();
		}

		public void Update()
		{
			if (SingletonBehavior<DebugManager>.Instance.IsDebug)
			{
				_touchInterpreter.update();
				var datalist = _touchInterpreter.getTouchDataList();

				foreach (var data in datalist)
				{
					var state = data.getTouchState();
					switch (state)
					{
						case TouchState.TouchBegan:
						{
							var obj = createTouchDisplayObject();
							// Dictionary.Add throws on a finger id that is already in the map, so
							// each began must be followed by an ended for that finger before it
							// begins again.
							_touchDisplayMap.Add(data.getFingerId(), obj);

							// Parenting to the tk2d camera at local depth 0.5 places the marker in
							// front of that camera; updateTouchPosition then sets its world
							// position.
							obj.gameObject.transform.parent = tk2dCamera.Instance.transform;
							obj.gameObject.transform.localPosition = new Vector3(0, 0, 0.5f);

							updateTouchPosition(data);
							break;
						}

						case TouchState.TouchEnded:
						{
							// A finger whose began was never seen, for example when debug mode
							// was switched on mid-touch, has no marker.
							DebugTouchDisplay obj;
							if (_touchDisplayMap.TryGetValue(data.getFingerId(), out obj))
							{
								_touchDisplayMap.Remove(data.getFingerId());
								obj.shrink();
							}
							break;
						}

						case TouchState.TouchMoved:
						{
							updateTouchPosition(data);
							break;
						}
					}
				}
			}
		}

		void updateTouchPosition(TouchData data)
		{
			DebugTouchDisplay obj;
			if (!_touchDisplayMap.TryGetValue(data.getFingerId(), out obj))
			{
				return;
			}
			var screenPos = data.getCurrentPosition();

			// The screen point is unprojected 0.5 units in front of the screen camera.
			obj.transform.position = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0.5f));
		}

		DebugTouchDisplay createTouchDisplayObject()
		{
			var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);

			// The quad goes on the UI layer, its default shader is replaced by the marker shader
			// that DebugTouchDisplay drives, and its collider is switched off so it takes part in
			// no physics or raycast hits.
			obj.layer = LayerMask.NameToLayer("UI");

			var shader = Shader.Find("Custom/DebugFingerDisplay");
			obj.GetComponent<Renderer>().material.shader = shader;

			var collider = obj.GetComponent<Collider>();
			collider.enabled = false;

			var touchDisplay = obj.AddComponent<DebugTouchDisplay>();
			// The timings are copied before the component's Start runs on a later frame, so its
			// first Update already uses them.
			touchDisplay.EnlargeTime = _enlargeTime;
			touchDisplay.CatchUpTime = _catchUpTime;
			touchDisplay.ShrinkTime = _shrinkTime;

			return touchDisplay;
		}
	}
}
