/*
 * Builds the debug menu by cloning a template button once per table entry, stacking the clones
 * downwards, and then destroying the template. While open as a foreground screen, it pauses the
 * current scene and pushes a sound group, and it undoes both when closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;


namespace Shared
{
	public class DebugMenuUi : UiObject
	{
		[SerializeField] private UiItem _closeButton;
		[SerializeField] private tk2dUIScrollableArea _scrollArea;
		[SerializeField] private GameObject _debugButtonPrefab;

		private bool _didInit;
		private bool _didTriggerPause;

		
		public override void Start()
		{
			base.Start();
			
			initUiItem(_closeButton);
			_closeButton.OnClickEvent += onClickCloseButton;

			// If nothing called init before Start, two placeholder entries with no actions are
			// shown. Either way, init only builds once.
			if (!_didInit)
			{
				init(new Dictionary<string, System.Action> {{ "One", null }, { "Two", null }});
			}
		}

		public void init(Dictionary<string, System.Action> debugButtons)
		{
			if (!_didInit)
			{
				_didInit = true;

				Bounds bounds = _debugButtonPrefab.GetBounds(true);
				// Buttons are spaced by one and a half template heights. With a height of 40,
				// entry index 2 sits 120 units below the template's local y.
				float offsetY = bounds.size.y * 1.5f;
				
				int index = 0;
				foreach (KeyValuePair<string, System.Action> kvp in debugButtons)
				{
					GameObject item = Instantiate(_debugButtonPrefab) as GameObject;
					item.transform.parent = _debugButtonPrefab.transform.parent;
					item.transform.ResetLocalTransform();
					Vector3 position = Vector3.down * index * offsetY;
					position.y += _debugButtonPrefab.transform.localPosition.y;
					item.transform.localPosition = position;

					UiItem uiItem = new UiItem(item.GetComponent<tk2dUIItem>());
					initUiItem(uiItem);
					System.Action callback = kvp.Value;
					// An entry with a null action still gets a labelled button, which does nothing
					// when clicked.
					if (callback != null)
					{
						uiItem.OnClickEvent += i => callback();
					}

					TextMeshPro text = item.GetComponentInChildren<TextMeshPro>();
					text.text = kvp.Key;

					index++;
				}

				Destroy(_debugButtonPrefab);
			}
		}

		private void onClickCloseButton(UiItem uiItem)
		{
			SingletonBehavior<UiManager>.Instance.popObject();
		}

		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			if(!fromBackground)
			{
				Scene scene = Scene.Current();
				if (scene != null && !scene.getIsPaused())
				{
					// Only a pause this menu triggered is resumed on exit, so a scene that was
					// already paused stays paused.
					_didTriggerPause = true;
					scene.triggerOnPause();
				}

				SingletonBehavior<SoundManager>.Instance.pushSoundGroup();
			}
		}

		public override void onExit(bool toBackground)
		{
			base.onExit(toBackground);

			if(!toBackground)
			{
				Scene scene = Scene.Current();
				if(_didTriggerPause && scene != null)
				{
					scene.triggerOnResume();
					_didTriggerPause = false;
				}

				SingletonBehavior<SoundManager>.Instance.popSoundGroup();
			}
		}
	}
}
