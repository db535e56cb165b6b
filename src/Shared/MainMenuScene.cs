/*
 * Chooses the first UI room of the menu scene. On the first Awake with an empty room queue it
 * loads the title screen; later ones play the root scene events and load the main menu. Queued
 * rooms are handed the same default UI callback.
 */
using UnityEngine;
using Shared;

namespace Shared
{
    public class MainMenuScene : Scene
    {
        static bool _didLoadTitle = false; //static to stay persistent across scene loads

        #region Mono Behaviour / Events

        public override void Awake()
        {
            // Read before base.Awake runs, so anything base.Awake queues does not change this
            // choice.
            bool loadRooms = (RoomManager.Instance.getQueuedRoomCount() == 0);

            base.Awake();

            if (loadRooms)
            {
                if (_didLoadTitle)
                {
                    // Title scene was loaded, advance to next state (main menu was already queued)
                    SceneEvents.getRoot().play();
                    RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_MainMenu, "Ui", DefaultUiScene.OnUiRoomLoaded));
                }
                else
                {
                    RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_TitleScreen, "Ui", DefaultUiScene.OnUiRoomLoaded));
                    _didLoadTitle = true;
                }
            }

        }

        #endregion

        protected override RoomManager.RoomDelegate getQueueRoomsCallback()
        {
            return DefaultUiScene.OnUiRoomLoaded;
        }
    }
}
