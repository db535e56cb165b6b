/*
 * Gathers a fixed number of rooms loaded through RoomManager callbacks and runs one action when
 * all have arrived. Each getCallback call hands out a callback bound to the next slot. Rooms that
 * arrive early are deactivated, and when the last one arrives all of them are reactivated together
 * and the action is run.
 */
using System;
using UnityEngine;

namespace Shared {
    public class MultiRoomHandler {
        public MultiRoomHandler(Action<MultiRoomHandler> onAllRoomsLoaded, int roomCount) {
            _onAllRoomsLoaded = onAllRoomsLoaded;
            // roomCount sets how many callbacks can be handed out and how many arrivals complete
            // the set.
            _rooms = new Room[roomCount];
        }

        public Room getRoom(int index) {
            Room room = null;
            if (index >= 0 && index < _rooms.Length) {
                room = _rooms[index];
            }
            return room;
        }

        public T getRoomComponent<T>(int index) where T : Component {
            T component = default(T);
            Room room = getRoom(index);
            if (room != null) {
                component = room.GetComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// Slots are handed out in call order, so the second call fills index 1; after roomCount
        /// calls this returns null.
        /// </summary>
        public RoomManager.RoomDelegate getCallback() {
            RoomManager.RoomDelegate callback = null;
            if (_currentRoomIndex < _rooms.Length) {
                callback = getCallback(_currentRoomIndex);
                _currentRoomIndex += 1;
            }
            return callback;
        }

        /// <summary>
        /// Each invocation stores the room and counts one arrival; the room that completes the
        /// count is never deactivated.
        /// </summary>
        private RoomManager.RoomDelegate getCallback(int roomIndex) {
            return delegate(Room room) {
                _rooms[roomIndex] = room;
                _loadedRoomCount += 1;
                if (_loadedRoomCount == _rooms.Length) {
                    onRoomsLoaded();
                } else {
                    // inactivate here to avoid awake/start being called too early
                    room.gameObject.SetActive(false);
                }
            };
        }

        private void onRoomsLoaded() {
            foreach (var room in _rooms) {
                if (room != null) {
                    room.gameObject.SetActive(true);
                }
            }

            // The action runs once and is then dropped; while SceneLoader reports loading it is
            // neither run nor cleared.
            if (!SceneLoader.GetIsLoading(true)) {
                // delay on multi-room handling
                FunctionTool.CallActionSafely(_onAllRoomsLoaded, this);
                _onAllRoomsLoaded = null;
            }
        }

        private Room[] _rooms;
        private int _currentRoomIndex;
        private int _loadedRoomCount;
        private Action<MultiRoomHandler> _onAllRoomsLoaded;
    }
}
