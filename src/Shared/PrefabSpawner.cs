/*
 * On Awake, picks one prefab name (the forced name if set, otherwise a random entry from the
 * list), loads it from Resources under the configured directory, and instantiates it as a child at
 * the local origin. Subclasses can change the name choice or the directory.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared {
    public class PrefabSpawner : MonoBehaviour {
        [SerializeField]
        private string _prefabDirectory;

        [SerializeField]
        private List<string> _prefabNames;

        [SerializeField]
        private string _forcedPrefabName;

        private string _prefabName;

        public virtual void Awake() {
            Debug.Assert(_prefabDirectory != string.Empty);
            string prefabPath = _prefabDirectory;

            // A forced name is used unless it equals the empty string.
            if (_forcedPrefabName != string.Empty) {
                _prefabName = _forcedPrefabName;
            }
            else {
                _prefabName = getRandomPrefabName();
            }

            // Directory and name are joined with no separator, so the directory must end in "/":
            // "Props/" + "Crate" gives "Props/Crate".
            prefabPath += _prefabName;

            loadPrefab(prefabPath);
        }

        public string getPrefabName() {
            return _prefabName;
        }

        /// <summary>
        /// Uniform pick; the integer Random.Range excludes its upper bound, so every index in the
        /// list can be chosen, and an empty list makes the indexer throw.
        /// </summary>
        protected virtual string getRandomPrefabName() {
            int index = Random.Range(0, _prefabNames.Count);
            return _prefabNames[index];
        }

        /// <summary>
        /// On failure an error is logged and nothing is created; otherwise the instance is centred
        /// on this object.
        /// </summary>
        protected void loadPrefab(string prefabPath) {
            UnityEngine.Object loadedObject = Resources.Load(prefabPath, typeof(GameObject));
            if (loadedObject != null) {
                GameObject gameObject = Instantiate(loadedObject) as GameObject;
                gameObject.transform.parent = this.transform;
                gameObject.transform.localPosition = Vector3.zero;
            } else {
                Debug.LogError("Failed to load prefab: " + prefabPath);
            }
        }
        protected void setPrefabDirectory(string directory) {
            _prefabDirectory = directory;
        }
    }
}
