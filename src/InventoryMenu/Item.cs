/*
 * One inventory tile, bound either to a player item or, when the player lacks it, to a greyed
 * placeholder. init decides which. A found item becomes active, shows its sprite and new
 * indicator, and hides the lock. A missing one has its button handler disabled, its border hidden,
 * and a grayscale shader applied at half alpha. Clicking an active tile loads the mini game room
 * named by the localized Items/<key>/Game text plus "Game"; clicking a placeholder plays the
 * locked sound.
 */
using UnityEngine;
using Shared;
using Debug = Shared.Debug;

using InventoryMenu;

namespace InventoryMenu
{
    public class Item : UiObject
    {
        [SerializeField] private UiItem _button = null;
        [SerializeField] private GameObject _newIndicator = null;
        [SerializeField] private tk2dSprite _itemSprite = null;
        [SerializeField] private tk2dBaseSprite _itemBorder = null;
        [SerializeField] private Shader _grayscaleShader = null;
        [SerializeField] private tk2dSprite _lockSprite = null;

        /// <summary>
        /// Null for placeholder tiles, whose handler init disables, so the click path that reads
        /// the key is not reached for them.
        /// </summary>
        private MainGame.PlayerItem _playerItem = null;

        /// <summary>
        /// Holds the renderer's shared material from before the grayscale swap; only placeholders
        /// set it, and onEnter uses it as the signal to reapply the shader.
        /// </summary>
        private Material _sharedMaterial = null;

		public bool IsActive { get; private set; }

		public GameObject NewIndicator { get { return _newIndicator; } }

        public override void Start()
        {
            base.Start();

            Debug.Assert(_newIndicator != null);
            Debug.Assert(_itemSprite != null);
            Debug.Assert(_itemBorder != null);
            Debug.Assert(_grayscaleShader != null);
            Debug.Assert(_lockSprite != null);

            initUiItem(_button);
            _button.OnClickEvent += onClickButton;
        }

        public void init(MainGame.PlayerItem playerItem, string placeholderItem)
        {
            _playerItem = playerItem;

            if (_playerItem == null)
            {
                // Item not found. Create placeholder.
                UiItemHandler itemHandler = _button.Tk2dUiItem.gameObject.GetComponent<UiItemHandler>();
                itemHandler.enabled = false;
                _newIndicator.SetActive(false);
                if (!string.IsNullOrEmpty(placeholderItem))
                {
                    _itemSprite.SetSprite(placeholderItem);
                }
				_itemBorder.gameObject.SetActive(false);

                // Set grey scale shader
                _sharedMaterial = _itemSprite.GetComponent<Renderer>().sharedMaterial;
                // In Unity, reading material creates an instance for this renderer, so the shader
                // change affects only this tile and not other sprites sharing the material.
                _itemSprite.GetComponent<Renderer>().material.shader = _grayscaleShader;
                _itemSprite.color = _itemSprite.color.SetAlpha(0.5f);

            }
            else
            {
				IsActive = true;

				// Item found, set appropriate sprite and new indicator.
				_newIndicator.SetActive(_playerItem.IsNew);
                _itemSprite.SetSprite(_playerItem.Key);

				// Hack for Chronicles, hide lock.
				_lockSprite.gameObject.SetActive(false);
            }
        }

        private void onClickButton(UiItem button)
        {
            // Show game room, If this item doesn't exist yet show sound.
            UiItemHandler itemHandler = _button.Tk2dUiItem.gameObject.GetComponent<UiItemHandler>();
            // The handler's enabled state doubles as the locked flag that init sets for
            // placeholders.
            if (itemHandler.enabled)
            {
                string gameName = Singleton<TextManager>.Instance.getText("Items/" + _playerItem.Key + "/Game");
                // For example, a localized game name of Document gives the room scene
                // DocumentGame.
                var roomLoadData = new RoomLoadData(gameName + "Game", "Ui", onMiniGameLoaded);
                roomLoadData.IsOrdered = true;
                SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
            }
            else
            {
                SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_LockedItem);
            }
        }

        private void onMiniGameLoaded(Room room)
        {
            MiniGame.MiniGameUi miniGameUi = room.GetComponent<MiniGame.MiniGameUi>();
			miniGameUi.init(_playerItem);
			DefaultUiScene.OnUiRoomLoaded(room);
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            // On return from a mini game, a completed item loses its new marker, and IsNew on the
            // player item is updated to match.
            if (fromBackground && _playerItem != null)
            {
                _newIndicator.SetActive(!_playerItem.DidComplete);
                _playerItem.IsNew = !_playerItem.DidComplete;
            }

            // Placeholders restore the saved material and then reapply the grayscale shader when
            // coming back from the background.
            if (fromBackground && _sharedMaterial != null)
            {
                _itemSprite.GetComponent<Renderer>().material = _sharedMaterial;
                _itemSprite.GetComponent<Renderer>().material.shader = _grayscaleShader;
            }
        }

        public static bool GetIsDocument(string itemKey)
        {
            string gameName = Singleton<TextManager>.Instance.getText("Items/" + itemKey + "/Game");
            // An item counts as a document only when its localized game name is exactly Document;
            // GiveItem uses this to separate documents from games.
            return gameName == "Document";
        }
    }
}
