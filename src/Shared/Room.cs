/*
 * Marks a root object of a room level, whose level name has the form "<scene>_<room>". On Awake in
 * play mode, if no Scene is current, the room level was opened alone: it queues its own room name
 * and asks SceneLoader to load the owning scene. If a Scene is current, it registers with
 * RoomManager. On destroy it unregisters.
 */
using System;
using UnityEngine;

namespace Shared {
    [ExecuteInEditMode]
    public class Room : SceneObject {
        /// <summary>
        /// Everything before the last underscore: "Town_Shop" gives "Town", "A_B_C" gives "A_B",
        /// and a name with no underscore gives an empty string.
        /// </summary>
        public string getSceneNameFromLevelName(string levelName) {
            string result = string.Empty;
            int lastUnderscoreIndex = levelName.LastIndexOf('_');
            if (lastUnderscoreIndex >= 0) {
                result = levelName.Substring(0, lastUnderscoreIndex);
            }
            return result;
        }

        /// <summary>
        /// Everything after the last underscore, or after the last '/' when there is none:
        /// "Town_Shop" gives "Shop", "Levels/Shop" gives "Shop"; with neither, an empty string.
        /// </summary>
        public string getRoomNameFromLevelName(string levelName) {
            string result = string.Empty;
            int lastUnderscoreIndex = levelName.LastIndexOf('_');
            if (lastUnderscoreIndex < 0) {
                lastUnderscoreIndex = levelName.LastIndexOf('/');
            }
            if (lastUnderscoreIndex >= 0) {
                result = levelName.Substring(lastUnderscoreIndex + 1);
            }
            return result;
        }

        public virtual void Awake() {
            loadScene();
        }

        private void loadScene() {
            if (Application.isPlaying) {
                if (Scene.Current() == null) {
                    string levelName = Application.loadedLevelName;
                    string sceneName = getSceneNameFromLevelName(levelName);

                    // An empty scene name means the level is not named as a room, so nothing is
                    // queued or loaded.
                    if (sceneName != string.Empty) {
                        string roomName = getRoomNameFromLevelName(levelName);
                        SingletonBehavior<RoomManager>.Instance.queueRoom(roomName);
                        SingletonBehavior<SceneLoader>.Instance.loadScene(sceneName, false);
                    }
                } else {
                    SingletonBehavior<RoomManager>.Instance.onRoomLoaded(this);
                }
            }
        }

        public override void OnDestroy() {
            base.OnDestroy();
            SingletonBehavior<RoomManager>.Instance.removeRoom(this);
        }

        public void onSceneWillSave() {
        }
    }
}
