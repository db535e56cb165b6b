/*
 * Sets up the title screen. It sizes and duplicates a tiled background so the two copies scroll
 * downward in an endless loop, and wires the start button. It also starts a five-second countdown
 * that presses start automatically. Starting loads the main menu room once, guarded by the
 * button's collider. When the room has loaded, its UI is pushed with a slide transition, and both
 * the exit action and the scene's event root are played.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using UnityEngine;

namespace TitleScreen
{
    public class TitleScreenUi : UiObject
    {
        [SerializeField] private UiItem _startButton;
        [SerializeField] private tk2dTiledSprite _backgroundSprite;
        [SerializeField] private ActionRoot _exitAction;

        public override void Start()
        {
            base.Start();
            Shared.Debug.Assert(_backgroundSprite != null, string.Empty);
            Shared.Debug.Assert(_exitAction != null, string.Empty);

            // Round the height up to a whole number of 256-pixel images
            const float imageSize = 256f;
            // For example, a height of 600 gives ceil(600 / 256) = 3 and a new height of 768.
            var imageMultiple = Mathf.Ceil(_backgroundSprite.dimensions.y / imageSize);
            _backgroundSprite.dimensions = new Vector2(_backgroundSprite.dimensions.x, imageSize * imageMultiple);
            imageMultiple = Mathf.Ceil(imageMultiple);

            // Lock the background sprite to the height of the screen
            _backgroundSprite.GetComponent<FullscreenUi>().FixHeight = true;

            // Clone background sprite to scroll behind it
            var secondBackground = Instantiate(_backgroundSprite.gameObject) as GameObject;
            // The copy gets the same parent and local position as the original. It is then
            // registered with the exit action under the name SecondBackground, so that action can
            // refer to the copy as well.
            secondBackground.transform.parent = _backgroundSprite.transform.parent;
            secondBackground.transform.localPosition = _backgroundSprite.transform.localPosition;
            _exitAction.setObject("SecondBackground", secondBackground.GetComponent<tk2dBaseSprite>());

            // Shift the second background up one image size
            var pixelsPerMeter = tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter;
            // Sprite height is in pixels, so it is divided by the camera's pixels per meter to get
            // a world offset; for example, 768 pixels at 100 per meter moves the copy up 7.68
            // units.
            secondBackground.transform.position += Vector3.up * (_backgroundSprite.dimensions.y / pixelsPerMeter);

            // Add move actions to continuously scroll the background
            addMoveAction(_backgroundSprite.gameObject);
            addMoveAction(secondBackground);

            // Initialize buttons
            initUiItem(_startButton);
            _startButton.OnClickEvent += onClickStartButton;

            // Automatically advance after 5 seconds of inactivity
            startAutoAdvanceAction();
        }

        private void startAutoAdvanceAction()
        {
            // Start the countdown
            var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);
            var waitAction = actionGroup.addAction<WaitForDuration>();
            waitAction.Duration = 5f;

            // When the countdown is over, go to the main menu
            var triggerEvent = actionGroup.addAction<TriggerEvent>();
            // The countdown reuses the click handler, so its collider guard also stops a double
            // load if the button was already pressed.
            triggerEvent.Event += () =>
            {
                onClickStartButton(null);
            };
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_TitleScreen_View);
            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Music, AppText.Music_RepositoryRoom);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_TitleScreen_View);
        }

        private void onClickStartButton(UiItem uiItem)
        {
            // The collider doubles as a once-only guard. Disabling it after the first load makes
            // any later click or countdown trigger do nothing.
            if (_startButton.Tk2dUiItem.GetComponent<Collider>().enabled)
            {
                SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_MainMenu, "Ui", onMainMenuLoaded));
                _startButton.Tk2dUiItem.GetComponent<Collider>().enabled = false;
            }
        }

        public void onMainMenuLoaded(Room room)
        {
            var ui = room.GetComponent<UiObject>();
            // The main menu UI is pushed before the exit action and scene events play, so both
            // start with the new menu already on the stack.
            SingletonBehavior<UiManager>.Instance.pushObject(ui, new UiTranslateTransition(-50));
            if (_exitAction != null)
            {
                _exitAction.play();
            }

            var scene = Scene.Current();
            if (scene.SceneEvents != null)
            {
                scene.SceneEvents.getRoot().play();
            }
        }

        private void addMoveAction(GameObject target)
        {
            // A loop count of -1 makes the sequence repeat forever. Each pass moves the object
            // down by its own bounds height over 20 seconds, then snaps it back to the position
            // captured here at setup.
            var rootGroup = ActionGroup.Create<SequenceGroup>(target, true, -1);

            // Continuously loop the downward movement
            var moveAction = rootGroup.addAction<MoveBy>();
            moveAction.Target = target;
            moveAction.EaseType = EaseType.Linear;
            moveAction.Offset = Vector3.down * target.GetBounds(false, BoundsHolderFlag.All).size.y;
            moveAction.Duration = 20f;

            // Teleport back to the starting point
            var teleportAction = rootGroup.addAction<MoveTo>();
            teleportAction.Target = target;
            teleportAction.Position = target.transform.position;
        }
    }
}
