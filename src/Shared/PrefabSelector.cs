/*
 * Loads a chosen prefab from Resources/Collections as a child of this object. In play mode each
 * selector registers on Awake with PrefabSelectorManager, which later calls onPrefabChanged. That
 * call destroys existing children and, when both collection and name are set, instantiates the
 * prefab under this transform with its own local position, rotation and scale. The current Scene
 * is told once the instance is parented. createSnapGuide builds invisible edit-mode geometry sized
 * to this object's bounds.
 */
using UnityEngine;
using System;
using System.IO;
using Shared.GameObjectExtensions;

namespace Shared {
    /// A component that allows you to select a prefab from a dropdown at the designer.
    [AddComponentMenu("Shared/Prefab/Selector")]
    [ExecuteInEditMode]
    public class PrefabSelector : MonoBehaviour {
        public string CollectionPath {
            get { return _collectionPath; }
            set { _collectionPath = value; }
        }

        public string PrefabName {
            get { return _prefabName; }
            set { _prefabName = value; }
        }

        [SerializeField]
        private string _collectionPath;
        
        [SerializeField]
        private string _prefabName;

        private GameObject _prefabInstance;

        public void Awake() {
            if (Application.isPlaying) {
                SingletonBehavior<PrefabSelectorManager>.Instance.addChangedPrefab(this);
            }
        }

        private string getCollectionDirectoryName() {
            return "Collections";
        }

        /// <summary>
        /// Absolute disk path: Application.dataPath/Resources/Collections.
        /// </summary>
        public string getCollectionsPath() {
            return Path.Combine(Application.dataPath, Path.Combine("Resources", getCollectionDirectoryName()));
        }

        /// <summary>
        /// Null unless both parts are set; collection "Trees" and name "Oak" give "Trees/Oak".
        /// </summary>
        public string getPrefabPath() {
            string path = null;

            if (!string.IsNullOrEmpty(_collectionPath) && !string.IsNullOrEmpty(_prefabName)) {
                path = _collectionPath + "/" + _prefabName;
            }

            return path;
        }

        /// <summary>
        /// Resources.Load paths are relative to a Resources folder, so "Trees/Oak" loads
        /// "Collections/Trees/Oak".
        /// </summary>
        private UnityEngine.Object getResourceObject(string prefabPath) {
            prefabPath = getCollectionDirectoryName() + "/" + prefabPath;
            UnityEngine.Object loadedObject = Resources.Load(prefabPath, typeof(GameObject));

            // On failure the error lists this object's name and each ancestor's, one per line, so
            // the failing selector can be found; null is returned.
            if (loadedObject == null) {
                string errorString = "Failed to load prefab: " + prefabPath + "\n";

                Transform parent = transform;
                while (parent != null) {
                    errorString += parent.name + "\n";
                    parent = parent.transform.parent;
                }
                Debug.LogError(errorString);
            }

            return loadedObject;
        }

        private void loadPrefab(string prefabPath) {
            _prefabInstance = Instantiate(getResourceObject(prefabPath)) as GameObject;

            // for backwards compatibility (Apparently prefabs that have their position set at the root cannot be parented without moving themselves.)
            Transform transform = _prefabInstance.transform;
            Vector3 oldScale = transform.localScale;
            Vector3 oldPosition = transform.localPosition;
            Vector3 oldAngles = transform.localEulerAngles;

            // Setting transform.parent keeps the world pose, which changes the local values; the
            // saved local values are written back so the prefab keeps its authored offset under
            // this selector.
            transform.parent = this.transform;

            transform.localPosition = oldPosition;
            transform.localEulerAngles = oldAngles;
            transform.localScale = oldScale;

            // Called only after the instance is parented and its transform restored.
            Scene.Current().onPrefabSelectorLoaded(this);
        }

        private void createSnapGuide() {
            // Runs only in edit mode and not while AppTool.IsPreparingForEdit.
            if (!Application.isPlaying && !AppTool.IsPreparingForEdit) {
                GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
                box.name = "SnappingBox";

                // Bounds span this object's hierarchy; the cube is sized and placed while
                // unparented, so its local values equal world values, and parenting keeps that
                // world pose.
                Bounds bounds = this.gameObject.GetBounds(true, BoundsHolderFlag.All, false);
                box.transform.localScale = bounds.size;
                box.transform.localPosition = bounds.center;
                box.transform.parent = this.transform;

                // disable mesh rendering
                box.GetComponent<Renderer>().enabled = false;

                // Two anchors at opposite corners of the box, bottom and top, halfway to the centre
                // on the horizontal axes.
                Vector3[] anchorPoints = { new Vector3(-0.25f, -0.5f, -0.25f), new Vector3(0.25f, 0.5f, 0.25f) };
                // Each anchor is a flat quad (rotated 90° about x) at half the box's size, with
                // rendering off.
                for (int index = 0; index < anchorPoints.Length; ++index) {
                    GameObject anchor = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    anchor.name = "Anchor";
                    anchor.transform.parent = box.transform;
                    anchor.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
                    anchor.transform.localScale = Vector3.one * 0.5f;
                    anchor.transform.localPosition = anchorPoints[index];

                    // disable mesh rendering
                    anchor.GetComponent<Renderer>().enabled = false;
                }

                // hide child
                GameObject parent = new GameObject();
                // The container is hidden in hierarchy and inspector and not editable; the box is
                // moved under it so the guide is not shown as a visible child.
                parent.transform.parent = this.transform;
                parent.AddHideFlags(HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable);
                box.transform.parent = parent.transform;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        private bool getIsDraggingPrefab() {
            bool result = false;
            return result;
        }

        private void disconnectPrefab() {
        }

        /// <summary>
        /// didChangePrefab is always true, so each call destroys every child, including an earlier
        /// instance, and reloads; nothing loads when getPrefabPath returns null.
        /// </summary>
        public void onPrefabChanged() {
            bool didChangePrefab = true;

            // delete children
            gameObject.DestroyChildren(false);

            if (didChangePrefab) {
                string prefabPath = getPrefabPath();
                if (prefabPath != null) {
                    loadPrefab(prefabPath);
                }
            }
        }
    }
}
