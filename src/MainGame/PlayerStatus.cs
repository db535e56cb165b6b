/*
 * Holds one episode's progress in memory: two flags, inventory items, collected tap item keys and
 * unlocked door names. saveProgress writes these over several frames into a LocalStorage namespace
 * named by the episode part of the loaded scene name, storing the save point as
 * "<sceneId>_<name>". It then merges chronicle items into game-wide storage. loadProgress reads
 * the same keys back and, when the save point belongs to the current scene, skips the scene's
 * events to the matching SaveProgress action. It also recounts the collectables that
 * WaitForCollection waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Shared;

namespace MainGame
{
    /// <summary>
    /// 
    /// Keeps track of player's status throughout the gameplay - what items they've collected, 
    /// what point they have saved at, etc
    ///         
    /// </summary>
    public class PlayerStatus : SingletonBehavior<PlayerStatus>
    {
        /// <summary>
        /// Rail reads this on Start to remove a rail that is already broken; it is saved and loaded
        /// with the other progress.
        /// </summary>
        [SerializeField]
        private bool _didBreakRail;
        [SerializeField]
        private bool _didIndicateCommentary;
        /// <summary>
        /// Kept unique by key through addInventoryItem; it holds both information and chronicle
        /// items, told apart by IsChronicle.
        /// </summary>
        [SerializeField]
        private List<PlayerItem> _items = new List<PlayerItem>();

        /// <summary>
        /// Keys of tap items already taken; TapItem destroys any item found here when it starts.
        /// Entries are unique.
        /// </summary>
        [SerializeField]
        private List<string> _collectedTapItems = new List<string>();

        /// <summary>
        /// unlockDoor skips names already present, so the single Remove in lockDoor is enough to
        /// lock a door it unlocked.
        /// </summary>
        [SerializeField]
        private List<string> _unlockedDoors = new List<string>();

        public bool DidBreakRail { get { return _didBreakRail; } set { _didBreakRail = value; } }
        public bool DidIndicateCommentary { get { return _didIndicateCommentary; } set { _didIndicateCommentary = value; } }
        // MonoBehaviour

        protected override bool getIsCrossSceneBehavior()
        {
            return false;
        }

        protected override void init()
        {
            base.init();
        }

        public void collectTapItem(string item)
        {
            if (!_collectedTapItems.Contains(item))
            {
                _collectedTapItems.Add(item);
            }
        }

        public bool getDidCollectTapItem(string item)
        {
            return _collectedTapItems.Contains(item);
        }

        public void unlockDoor(string name)
        {
            if (!_unlockedDoors.Contains(name))
            {
                _unlockedDoors.Add(name);
            }
        }

        public void lockDoor(string name)
        {
            // Removing a name that is not present does nothing.
            _unlockedDoors.Remove(name);
        }

        public bool getIsDoorUnlocked(string name)
        {
            return _unlockedDoors.Contains(name);
        }

        /// <summary>
        /// Give the player a new inventory item.
        /// </summary>
        /// <param name="key"></param>
        public void addInventoryItem(string key, bool showTutorial = true)
        {
            // An existing item with the same key makes the call a no-op, keeping its current IsNew
            // and other fields.
            if (getItem(key) == null)
            {
                PlayerItem item = new PlayerItem();
                item.Key = key;
                item.IsNew = true;

                _items.Add(item);

                if (showTutorial) {
                    // The inventory tutorial appears only for the very first item in the list, and
                    // only if the top UI object is a MainGameUi; otherwise the item is added
                    // silently.
                    if (_items.Count == 1) {
                        MainGameUi ui = UiManager.Instance.getTopObject() as MainGameUi;
                        if (ui != null) {
                            ui.showInventoryTutorial(item.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list of the non-chronicle items in inventory order. Changing the list
        /// leaves the inventory as it is, but the items are the same objects.
        /// </summary>
        public List<PlayerItem> getInformationItems()
        {
            List<PlayerItem> items = new List<PlayerItem>();
            foreach (PlayerItem item in _items)
            {
                if (!item.IsChronicle)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Same as getInformationItems but keeps only chronicle items; the two results together
        /// cover every inventory item.
        /// </summary>
        public List<PlayerItem> getChronicleItems()
        {
            List<PlayerItem> items = new List<PlayerItem>();
            foreach (PlayerItem item in _items)
            {
                if (item.IsChronicle)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Linear search that returns the first item whose key matches, or null when none does.
        /// </summary>
        public PlayerItem getItem(string itemKey)
        {
            PlayerItem ret = null;

            foreach (PlayerItem item in _items)
            {
                if (item.Key == itemKey)
                {
                    ret = item;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the stored "&lt;sceneId&gt;_&lt;name&gt;" string for the episode, or an empty
        /// string when nothing was saved.
        /// </summary>
        public static string GetSavePointName(string episode)
        {
            LocalStorage storage = new LocalStorage(episode);
            return storage.getString(AppText.Key_SavePointName, string.Empty);
        }

        /// <summary>
        /// Takes the second '_'-separated part of the loaded scene name, e.g.
        /// MainGame_Episode1_IntroMov gives Episode1. It returns null when the name has no '_'.
        /// </summary>
        static string GetEpisodeName()
        {
            string episode = null;
            string[] nameParts = Application.loadedLevelName.Split('_');
            // e.g. MainGame_Episode1_IntroMov
            if (nameParts.Length >= 2)
            {
                episode = nameParts[1];
            }

            return episode;
        }

        /// <summary>
        /// Clears the episode's whole storage namespace, so every key written by
        /// saveProgressInParts goes at once.
        /// </summary>
        public static void ClearProgress(string episode)
        {
            LocalStorage storage = new LocalStorage(episode);
            storage.clearNamespace();
        }

        /// <summary>
        /// Save progress using current save point name.
        /// </summary>
        public void saveProgress()
        {
            string savePointName = GetSavePointName(GetEpisodeName());
            // The stored name carries the "<sceneId>_" prefix, which saving adds again.
            savePointName = savePointName.Substring(savePointName.IndexOf('_') + 1);

            saveProgress(savePointName);
        }

        /// <summary>
        /// Save progress in parts to avoid hits causing by saving synchronously
        /// </summary>
        /// <param name="savePointName"></param>
        public void saveProgress(string savePointName)
        {

            // Returns at once; the writes happen in the coroutine over the following frames, so
            // storage is not yet updated when this returns.
            StartCoroutine(saveProgressInParts(savePointName));
        }

        IEnumerator saveProgressInParts(string savePointName)
        {
            Shared.Debug.Assert(!string.IsNullOrEmpty(savePointName), "Failed to save progress.");

            // Each yield null pauses until the next frame, spreading storage writes and XML
            // serialization over several frames.
            yield return null;

            // Scene names need at least three '_'-separated parts: [1] names the storage namespace
            // and [2] is the scene id prefixed to the save point.
            string[] sceneNameParts = Application.loadedLevelName.Split('_');
            LocalStorage storage = new LocalStorage(sceneNameParts[1]);

            yield return null;

            storage.setString(AppText.Key_SavePointName, sceneNameParts[2] + "_" + savePointName);
            storage.setBool(AppText.Key_DidBreakRail, _didBreakRail);
            storage.setBool(AppText.Key_DidIndicateCommentary, _didIndicateCommentary);

            yield return null;

            storage.setString(AppText.Key_Items, XmlTool.Serialize<PlayerItem>(_items));

            yield return null;

            storage.setString(AppText.Key_CollectedTapItems, XmlTool.Serialize<string>(_collectedTapItems));

            yield return null;

            storage.setString(AppText.Key_UnlockedDoors, XmlTool.Serialize<string>(_unlockedDoors));

            yield return null;

            storage.save();

            yield return null;

            // Chronicles are written after the episode save, into the separate game-wide storage.
            saveChronicles();
        }

        /// <summary>
        /// Saves the collected chronicles to global storage.
        /// </summary>
        public void saveChronicles()
        {
            // Merges by key: inventory chronicles missing from the global list are appended, while
            // entries already stored keep their saved DidComplete value.
            List<PlayerItem> chronicles = GetGlobalChronicles();

            foreach (PlayerItem item in _items)
            {
                if (item.IsChronicle && (chronicles.Exists(delegate (PlayerItem i) { return i.Key == item.Key; }) == false))
                {
                    // Add a copy without the 'new' flag, leaving the inventory item's flag as it is
                    chronicles.Add(new PlayerItem { Key = item.Key, DidComplete = item.DidComplete });
                }
            }

            SetGlobalChronicles(chronicles);
        }

        /// <summary>
        /// Reads the game-wide chronicle list from the GameManager's storage, deserializing an
        /// empty string when nothing was stored.
        /// </summary>
        public static List<PlayerItem> GetGlobalChronicles()
        {
            LocalStorage globalStorage = GameManager.Instance.getLocalStorage();

            // Get chronicles
            string chroniclesString = globalStorage.getString(AppText.Key_GlobalChronicles, string.Empty);
            return XmlTool.Deserialize<PlayerItem>(chroniclesString);
        }

        /// <summary>
        /// Overwrites the whole stored list and saves the game-wide storage immediately.
        /// </summary>
        static void SetGlobalChronicles(List<PlayerItem> chronicles)
        {
            LocalStorage globalStorage = GameManager.Instance.getLocalStorage();

            // Save chronicles
            globalStorage.setString(AppText.Key_GlobalChronicles, XmlTool.Serialize<PlayerItem>(chronicles));
            globalStorage.save();
        }

        /// <summary>
        /// Loads progress by seeking to last save point.
        /// </summary>
        public void loadProgress()
        {
            // Assumes the same three-part scene name as saving; a name with fewer parts throws
            // when indexed.
            string sceneName = Application.loadedLevelName;
            string[] sceneNameParts = sceneName.Split('_');
            string episode = sceneNameParts[1];
            string sceneId = sceneNameParts[2];

            LocalStorage storage = new LocalStorage(episode);

            // Seek to save point
            string savePointName = storage.getString(AppText.Key_SavePointName, string.Empty);

            if (!string.IsNullOrEmpty(savePointName))
            {
                // Only the first segment after the scene id is used, e.g. "IntroMov_Checkpoint2"
                // in scene IntroMov yields "Checkpoint2". A save point from another scene of the
                // episode is ignored, but the items and flags below still load.
                string[] savePointNameParts = savePointName.Split('_');
                if (savePointNameParts[0] == sceneId)
                {
                    savePointName = savePointNameParts[1];

                    Scene scene = Scene.Current();
                    // Find the save point
                    ActionBehavior actionBehavior = scene.SceneEvents;
                    MainGame.Action.SaveProgress[] saveProgressEvents = actionBehavior.GetComponentsInChildren<MainGame.Action.SaveProgress>();
                    MainGame.Action.SaveProgress savedEvent = null;
                    // The first SaveProgress action under the scene events whose SavePointName
                    // matches wins; with no match, no events are skipped.
                    foreach (MainGame.Action.SaveProgress saveProgress in saveProgressEvents)
                    {
                        if (saveProgress.SavePointName == savePointName)
                        {
                            savedEvent = saveProgress;
                            break;
                        }
                    }

                    if (savedEvent != null)
                    {
                        scene.skipToEvent(savedEvent);
                        // When the event asks for it, the player takes the event's position and
                        // forward direction.
                        if (savedEvent.ShouldUseTransform)
                        {
                            Player player = scene.GetComponentInChildren<Player>();
                            player.transform.position = savedEvent.transform.position;
                            player.transform.forward = savedEvent.transform.forward;
                        }
                    }
                }
            }

            // Load inventory items
            string inventoryItemsString = storage.getString(AppText.Key_Items, string.Empty);
            // These assignments replace the in-memory lists and flags with stored values,
            // discarding anything collected before loading.
            _items = XmlTool.Deserialize<PlayerItem>(inventoryItemsString);

            // Load collected tap items
            string collectedTapItemsString = storage.getString(AppText.Key_CollectedTapItems, string.Empty);
            _collectedTapItems = XmlTool.Deserialize<string>(collectedTapItemsString);

            // Load unlocked doors
            string unlockedDoorsString = storage.getString(AppText.Key_UnlockedDoors, string.Empty);
            _unlockedDoors = XmlTool.Deserialize<string>(unlockedDoorsString);

            // Load other params
            _didBreakRail = storage.getBool(AppText.Key_DidBreakRail, false);
            _didIndicateCommentary = storage.getBool(AppText.Key_DidIndicateCommentary, false);

            // Setup WaitForCollection event
            MainGame.Action.WaitForCollection.CollectableCount = 0;

            // Counts information items that are neither documents nor completed, e.g. four items
            // with one document and one completed give a count of 2.
            List<PlayerItem> informationItems = getInformationItems();
            foreach (PlayerItem item in informationItems)
            {
                if (!InventoryMenu.Item.GetIsDocument(item.Key) && !item.DidComplete)
                {
                    MainGame.Action.WaitForCollection.CollectableCount++;
                }
            }
        }
    }
}
