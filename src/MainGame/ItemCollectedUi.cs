/*
 * Popup for a newly collected item. A caller stores the item name and a counting flag through the
 * static SetCollectedItemName. Start consumes and clears that name, fills the sprite, message and
 * title, and plays the chronicle or information sound. Tapping the screen while the ping-pong
 * animation waits reverses it. When the popup exits without going to the background, it decrements
 * the collection counter if flagged and adds the item to the inventory.
 */
using Shared;
using UnityEngine;
using TMPro;
using Debug = Shared.Debug;

namespace MainGame
{

public class ItemCollectedUi : UiObject
{
	private static string _collectedItemName;
	private static bool ChangeCollectableCount;

	public static string CollectedItemName { get { return _collectedItemName; } }
	
	[SerializeField]
	private tk2dSprite _itemSprite;
	
	[SerializeField]
	private TextMeshPro _messageTextMesh;
	
	[SerializeField]
	private TextMeshPro _titleTextMesh;
	
	[SerializeField]
	private UiItem _screenButton;
	
	[SerializeField]
	private PingPongGroup _animationAction;

	private string _itemKey;
	private bool _changeCollectableCount;

	public static void SetCollectedItemName(string collectedItemName, bool changeCollectableCount = true)
	{
		_collectedItemName = collectedItemName;
		ChangeCollectableCount = changeCollectableCount;
	}
	
	public override void Start()
	{
		base.Start();
		
		Debug.Assert(_animationAction != null);

		if (string.IsNullOrEmpty(CollectedItemName) == false)
		{
			_itemSprite.SetSprite(CollectedItemName);
			_messageTextMesh.text = Singleton<TextManager>.Instance.getText("Items/" + CollectedItemName + "/Title");
			_itemKey = CollectedItemName;
			_changeCollectableCount = ChangeCollectableCount;

			// Clearing the name marks the pending popup as consumed; WaitForGameDone treats a null
			// name as no popup pending.
			_collectedItemName = null;
		}
		
		// Initialize UI buttons.
		initUiItem(_screenButton);
		_screenButton.OnClickEvent += onClickScreenButton;

		string type = null;
		AppText appText = null;
		if (PlayerItem.CheckIsChronicle(_itemKey))
		{
			type = Singleton<TextManager>.Instance.getText("MainGame/ItemCollected/Chronicle");
			appText = AppText.Sfx_GainChronicle;
		}
		else
		{
			type = Singleton<TextManager>.Instance.getText("MainGame/ItemCollected/Information");
			appText = AppText.Sfx_GainItem;
		}
		
		SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, appText);
		_titleTextMesh.text = Singleton<TextManager>.Instance.getText("MainGame/ItemCollected/Title", "type", type);
	}
	
	private void onClickScreenButton(UiItem button)
	{
		if (_animationAction.IsWaiting)
		{
			close();
		}
	}
	
	public void close()
	{
		_animationAction.IsContinuous = true;
		_animationAction.Direction *= -1;
	}
	
	public override void onExit(bool toBackground)
	{
		base.onExit(toBackground);
		
		// Going to the background leaves the collection count and inventory untouched; only a
		// final exit applies them.
		if (toBackground == false)
		{
			if (_changeCollectableCount)
			{
				Action.WaitForCollection.CollectableCount--;
			}
			
			if (_itemKey != null)
			{
				PlayerStatus.Instance.addInventoryItem(_itemKey);
			}
		}
	}
}

} // MainGame
