/*
 * Shows an instruction text for the item whose key is held in the static ItemKey, which is set
 * before this screen enters. On a fresh entry it shows the trigger object and loads the localized
 * text at InventoryMenu/Instructions/<key>. When it returns from the background after that item
 * has been completed, it hides itself and clears the key, so later entries do nothing. A null key,
 * or a key with no player item, leaves the screen untouched.
 */
using UnityEngine;
using Shared;
using TMPro;

using InventoryMenu;

namespace InventoryMenu
{
	public class InventoryInstruction : UiObject
	{
		[SerializeField] private TextMeshPro _textMesh = null;
		[SerializeField] private Shared.Action.TriggerEvent _triggerText = null;

		public static string ItemKey { get; set; }

		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			if (ItemKey != null)
			{
				var playerStatus = SingletonBehavior<MainGame.PlayerStatus>.Instance;
				var playerItem = playerStatus.getItem(ItemKey);
				if (playerItem != null)
				{
					if (fromBackground)
					{
						if (playerItem.DidComplete)
						{
							gameObject.SetActive(false);
							ItemKey = null;
						}
					}
					else
					{
						_triggerText.gameObject.SetActive(true);
						_textMesh.text = Singleton<TextManager>.Instance.getText("InventoryMenu/Instructions/" + ItemKey);
					}
				}
			}
		}
	}
}
