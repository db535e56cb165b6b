/*
 * RoomLoadData describes one room request; RoomManager, a singleton kept across scenes, serves
 * them. Rooms are loaded additively as levels or instantiated from Resources. Each Room that
 * registers through onRoomLoaded is matched to the first pending request with the same
 * "<scene>_<room>" name. Unordered requests get their callback at once. Ordered requests get
 * callbacks in request order, so a room that arrives early waits for all earlier ordered rooms.
 * Completed rooms are kept for position lookups, and pending requests are dropped when SceneLoader
 * announces a scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Shared.GameObjectExtensions;

namespace Shared {
    public class RoomLoadData {
        public RoomLoadData(string sceneName, string roomName, RoomManager.RoomDelegate callback) {
            // Null names become empty strings, so SceneRoomName is never built from null.
            SceneName = sceneName ?? string.Empty;
            RoomName = roomName ?? string.Empty;
            Callback = callback;
        }

        public RoomLoadData(AppText sceneName, string roomName, RoomManager.RoomDelegate callback) {
            SceneName = sceneName.ToString();
            RoomName = roomName ?? string.Empty;
            Callback = callback;
        }

        public string SceneName {
            get;
            private set;
        }

        public string RoomName {
            get;
            private set;
        }

        /// <summary>
        /// Scene "Town" and room "Shop" give "Town_Shop", used both as the level to load and as the
        /// room object name to match.
        /// </summary>
        public string SceneRoomName {
            get { return SceneName + "_" + RoomName; }
        }

        public RoomManager.RoomDelegate Callback {
            get;
            private set;
        }

        public bool IsPrefab {
            get;
            set;
        }

        public bool IsAsynchronous {
            get;
            set;
        }

        /// <summary>
        /// Null while the request is pending; set when a matching Room registers.
        /// </summary>
        public Room Room {
            get;
            set;
        }

        public bool IsOrdered {
            get;
            set;
        }
    };

    public class RoomManager : SingletonBehavior<RoomManager> {
        public delegate void RoomDelegate(Room room);

        public static readonly bool EnableLogging = false;

        /// <summary>
        /// Rooms whose callbacks have run, in completion order; getRoomAtPosition searches them.
        /// </summary>
        private List<Room> _rooms;
        /// <summary>
        /// Room names queued by Room.loadScene before the owning scene loaded.
        /// </summary>
        private List<string> _queuedRooms;
        /// <summary>
        /// Pending requests in request order; each is removed when its callback runs.
        /// </summary>
        private List<RoomLoadData> _roomLoadDataList;

        private void OnLevelWasLoaded() {
            SingletonBehavior<SceneLoader>.Instance.OnSceneWillLoad += onSceneWillLoad;
        }


        protected override bool getIsCrossSceneBehavior() {
            return true;
        }

        /// <summary>
        /// Drops pending requests; any delayRoomLoaded coroutine then stops waiting because its
        /// data is gone, and its drain loop finds nothing.
        /// </summary>
        private void onSceneWillLoad() {
            _roomLoadDataList.Clear();
        }

        protected override void init() {
            base.init();
            _rooms = new List<Room>();
            _queuedRooms = new List<string>();
            _roomLoadDataList = new List<RoomLoadData>();

            SingletonBehavior<SceneLoader>.Instance.OnSceneWillLoad += onSceneWillLoad;
        }

        public int getQueuedRoomCount() {
            return _queuedRooms.Count;
        }

        public void queueRoom(string roomName) {
            _queuedRooms.Add(roomName);
        }

        /// <summary>
        /// Every queued name is requested for the current level as an ordered load with the same
        /// callback, then the queue is emptied.
        /// </summary>
        public void loadQueuedRooms(RoomDelegate callback) {
            foreach (var roomName in _queuedRooms) {
                RoomLoadData roomData = new RoomLoadData(Application.loadedLevelName, roomName, callback);
                roomData.IsOrdered = true;
                loadRoom(roomData);
            }
            _queuedRooms.Clear();
        }

        public void onRoomLoaded(Room room) {
            if (room != null && !_rooms.Contains(room)) {
                // "(Clone)" is stripped so rooms instantiated from prefabs match SceneRoomName.
                room.name = room.name.Replace("(Clone)", string.Empty);

                // Only the first pending request with no room yet and a matching name is taken; a
                // room already in _rooms or with no match is ignored.
                for (int i = 0; i < _roomLoadDataList.Count; ++i) {
                    RoomLoadData roomData = _roomLoadDataList[i];
                    if (roomData.Room == null && roomData.SceneRoomName == room.name) {
                        roomData.Room = room;
                        if (roomData.IsOrdered) {
                            StartCoroutine(delayRoomLoaded(roomData));
                        } else {
                            onRoomLoaded(i);
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The first ordered request in the list, whether or not its room has arrived.
        /// </summary>
        private RoomLoadData getNextOrderedRoomData() {
            return _roomLoadDataList.Find((data) => {
                return data.IsOrdered;
            });
        }

        /// <summary>
        /// Example: ordered A, B, C with B arriving first; B's coroutine waits while A is first.
        /// When A arrives, A's coroutine runs A and then B, and stops at C, which has no room yet.
        /// </summary>
        private IEnumerator delayRoomLoaded(RoomLoadData roomData) {
            // wait for turn to call ordered callback
            while (_roomLoadDataList.Contains(roomData) && getNextOrderedRoomData() != roomData) {
                yield return null;
            }

            for (int dataIndex = 0; dataIndex < _roomLoadDataList.Count; ++dataIndex) {
                RoomLoadData data = _roomLoadDataList[dataIndex];
                if (data.IsOrdered) {
                    if (data.Room == null) {
                        break;
                    }

                    onRoomLoaded(dataIndex);
                    // Steps back because onRoomLoaded(int) removes the entry and shifts the rest
                    // down.
                    --dataIndex;
                }
            }
        }

        /// <summary>
        /// The callback runs before the request is removed and before the room joins _rooms.
        /// </summary>
        private void onRoomLoaded(int dataIndex) {
            RoomLoadData roomData = _roomLoadDataList[dataIndex];

            Room room = roomData.Room;
            if (roomData.Callback != null) {
                roomData.Callback(room);
            }
            _roomLoadDataList.RemoveAt(dataIndex);

            _rooms.Add(room);

            if (EnableLogging) {
                Debug.Log("Loaded room: " + room.name);
            }
        }
    
        /// <summary>
        /// A data object already pending is not loaded a second time.
        /// </summary>
        private IEnumerator loadRoomCoroutine(RoomLoadData roomData) {
            if (!_roomLoadDataList.Contains(roomData)) {
                _roomLoadDataList.Add(roomData);

                if (EnableLogging) {
                    Debug.Log("Loading room: " + roomData.SceneRoomName);
                }

                if (roomData.IsPrefab) {
                    // The prefab path is "Rooms/<scene>/<scene>_<room>"; the instance's Room
                    // registers itself when it wakes.
                    UnityEngine.Object roomPrefab = Resources.Load("Rooms/" + roomData.SceneName + "/" + roomData.SceneRoomName);
                    GameObject.Instantiate(roomPrefab);
                }
                else {
                    // If the scene is coroutine loaded, the loaded scene's objects' awake/start are called after returning from this function.
                    // Since we have to set the loaded room to the _roomLoadDataList object for ordered room loading, we must call the callback after returning from this function.
                    // So we must start a coroutine.
                    bool isAsynchronous = roomData.IsAsynchronous;
                    // The async request is always downgraded to a synchronous load without a Pro
                    // license.
                    if (Application.HasProLicense() == false) {
                        isAsynchronous = false;
                    }
                    if (isAsynchronous) {
                        yield return Application.LoadLevelAdditiveAsync(roomData.SceneRoomName);
                    } else {
                        Application.LoadLevelAdditive(roomData.SceneRoomName);
                    }
                }
            }
        }

        public void loadRoom(RoomLoadData roomData) {
            StartCoroutine(loadRoomCoroutine(roomData));
        }

        public void removeRoom(Room room) {
            _rooms.Remove(room);
        }

        /// <summary>
        /// Searches newest first, so it returns the most recently added room whose bounds contain
        /// the position; null if none does.
        /// </summary>
        public Room getRoomAtPosition(Vector3 position) {
            Room room = null;
            for (int i = _rooms.Count - 1; i >= 0; --i) {
                Room currentRoom = _rooms[i];
                if (currentRoom.gameObject.GetBounds(true, BoundsHolderFlag.All, false).Contains(position)) {
                    room = currentRoom;
                    break;
                }
            }

            return room;
        }
    }
}
