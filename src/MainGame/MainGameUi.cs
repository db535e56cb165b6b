/*
 * Drives the main game HUD. The inventory and pause buttons load their rooms, the info text
 * backdrop shows only while there is text, and the inventory tutorial can be revealed with one
 * item forced open in the inventory menu.
 */
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Debug = Shared.Debug;

namespace MainGame
{
  public class MainGameUi : UiObject
  {
    [SerializeField]
    private UiItem _inventoryButton = null;

    [SerializeField]
    private UiItem _pauseButton = null;

    [SerializeField]
    private GameObject _inventoryTutorialObject = null;

    [SerializeField]
    private tk2dSprite _infoTextSprite = null;

    [SerializeField]
    private TextMeshPro _infoTextMesh = null;

    public override void Start()
    {
      base.Start();

      Debug.Assert(_infoTextSprite != null, string.Empty);
      Debug.Assert(_infoTextMesh != null, string.Empty);
      Debug.Assert(_inventoryTutorialObject != null, string.Empty);

      initUiItem(_inventoryButton);
      _inventoryButton.OnClickEvent += onClickInventoryButton;

      initUiItem(_pauseButton);
      _pauseButton.OnClickEvent += onClickPauseButton;
    }

    public void LateUpdate()
    {
      // Checked every frame after updates, so the backdrop follows any change to the text; an
      // empty string hides it.
      _infoTextSprite.gameObject.SetActive(!string.IsNullOrEmpty(_infoTextMesh.text));
    }

    private void onClickInventoryButton(UiItem button)
    {
      var roomLoadData = new RoomLoadData(
        AppText.Scene_InventoryMenu, "Ui", DefaultUiScene.OnUiRoomLoaded
      );
      Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
    }

    public void showInventoryTutorial(string forcedOpenItemKey)
    {
      // Stored in a static field of the inventory menu, so it applies to whichever inventory menu
      // reads it next.
      InventoryMenu.InventoryMenuUi.ForcedOpenItemKey = forcedOpenItemKey;
      _inventoryTutorialObject.SetActive(true);
    }

    private void onClickPauseButton(UiItem button)
    {
      var roomLoadData = new RoomLoadData(
        Shared.AppText.Scene_MainGame, "PauseMenu", onPauseMenuLoaded
      );
      SingletonBehavior<Shared.RoomManager>.Instance.loadRoom(roomLoadData);
    }

    public void onPauseMenuLoaded(Room room)
    {
      var uiObject = room.GetComponent<UiObject>();
      var hideTransition = new UiHideTransition();
      // The hide transition is applied as the pause menu is pushed over the HUD.
      SingletonBehavior<UiManager>.Instance.pushObject(uiObject, hideTransition);
    }
  }
}
