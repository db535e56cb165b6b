using Shared;
using TMPro;

namespace MiniGame
{
	public class HeaderUi : UiObject
	{
		[UnityEngine.SerializeField]
		private tk2dSprite _iconSprite;

		[UnityEngine.SerializeField]
		private TextMeshPro _titleTextMesh;

		[UnityEngine.SerializeField]
		private TextMeshPro _subtitleTextMesh;

		[UnityEngine.SerializeField]
		private UiItem _backButton;

		public override void Start()
		{
            base.Start();

			Debug.Assert(_iconSprite != null, string.Empty);
			Debug.Assert(_titleTextMesh != null, string.Empty);
			Debug.Assert(_subtitleTextMesh != null, string.Empty);

            initUiItem(_backButton);
            _backButton.OnClickEvent += onClickBackButton;
		}

		/// <summary>
		/// The top-of-stack check tells the header's own back press apart from one made while a
		/// choice menu sits above this screen.
		/// </summary>
		private void onClickBackButton(UiItem button)
		{
            UiManager uiManager = UiManager.Instance;

            // A closed keyboard stays on top to be reused for the next gap, so it is taken off
            // before the header's own back press is handled.
            KeyboardUi keyboard = uiManager.getTopObject() as KeyboardUi;
            if (keyboard != null && !keyboard.IsOpened)
            {
                uiManager.popObject(false);
            }

            if (uiManager.getTopObject() == this)
            {
                // Returning to an inventory or chronicles menu already in the stack takes
                // precedence over a plain two-step pop.
                if (uiManager.checkIsInStack<InventoryMenu.InventoryMenuUi>())
                {
                    uiManager.popToObject<InventoryMenu.InventoryMenuUi>(false);
                }
                else if (uiManager.checkIsInStack<ChroniclesMenu.ChroniclesMenuUi>())
                {
                    uiManager.popToObject<ChroniclesMenu.ChroniclesMenuUi>(false);
                }
                else
                {
                    // Two pops are needed here because this header is on top and the game menu
                    // lies directly beneath it.
                    uiManager.popObject(false);

                    // Pop one more time to remove this game menu.
                    uiManager.popObject(false);
                }
            }
            else
            {
                // The choice menu will handle this event.
                uiManager.popObject(false);
            }
		}

		/// <summary>
		/// The item key serves as the sprite name and as the root of the "Items/&lt;key&gt;/Title"
		/// and "/SubTitle" text keys.
		/// </summary>
		public void initWithItem(string itemKey)
		{
            _iconSprite.SetSprite(itemKey);
            _titleTextMesh.text = TextManager.Instance.getText("Items/" + itemKey + "/Title");
            _subtitleTextMesh.text = TextManager.Instance.getText("Items/" + itemKey + "/SubTitle");
		}
	}
}
