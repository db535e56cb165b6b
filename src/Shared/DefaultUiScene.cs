/*
 * When it wakes with no rooms queued, it requests this level's "Ui" room as an ordered load. The
 * loaded room's UiObject is pushed onto UiManager with a translate transition; the same handler is
 * returned as the callback for queued rooms.
 */
using UnityEngine;

namespace Shared
{
    public class DefaultUiScene : Scene
    {
        public override void Awake()
        {
            // The count is read before base.Awake, so it reflects only rooms queued before this
            // scene woke.
            bool shouldLoadUi = (SingletonBehavior<RoomManager>.Instance.getQueuedRoomCount() == 0);
            base.Awake();

            if (shouldLoadUi)
            {
                RoomLoadData roomData = new RoomLoadData(Application.loadedLevelName, "Ui", OnUiRoomLoaded);
                roomData.IsOrdered = true;
                SingletonBehavior<RoomManager>.Instance.loadRoom(roomData);
            }
        }

        protected override RoomManager.RoomDelegate getQueueRoomsCallback()
        {
            return OnUiRoomLoaded;
        }

        public static void OnUiRoomLoaded(Room room)
        {
            UiObject ui = room.GetComponent<UiObject>();
            SingletonBehavior <UiManager>.Instance.pushObject(ui, new UiTranslateTransition(100.0f));
        }
    }
}
