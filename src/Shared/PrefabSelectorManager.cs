/*
 * Spreads prefab loading across frames for PrefabSelectors registered in the current scene. Each
 * LateUpdate handles selectors from the front of the list, up to _handledPrefabMax when limiting
 * is on, then removes every entry it has passed. Not kept across scenes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared {
    public class PrefabSelectorManager : SingletonBehavior<PrefabSelectorManager> {
        private bool _shouldLimitLoading = true;
        /// <summary>
        /// Default of 5 selectors per frame; used only while _shouldLimitLoading is true.
        /// </summary>
        private int _handledPrefabMax = 5;
        private List<PrefabSelector> _changedPrefabs = new List<PrefabSelector>();

        protected override bool getIsCrossSceneBehavior() {
            return false;
        }

        public void setShouldLimitLoading(bool shouldLimit) {
            _shouldLimitLoading = shouldLimit;
        }

        public void setHandledPrefabMax(int max) {
            _handledPrefabMax = max;
        }

        /// <summary>
        /// Null entries, such as destroyed selectors, are skipped and removed without counting
        /// toward the limit. Example: max 2 and list [A, null, B, C] handles A and B, numProcessed
        /// is 3, and C waits for the next frame; the limit is checked after handling, so a max of 0
        /// or 1 still handles one per frame.
        /// </summary>
        public void LateUpdate() {
            int numHandled = 0;
            int numProcessed = 0;
            for (int dataIndex = 0; dataIndex < _changedPrefabs.Count; ++dataIndex) {
                numProcessed = dataIndex + 1;
                PrefabSelector prefabSelector = _changedPrefabs[dataIndex];
                if (prefabSelector == null) {
                    continue;
                }

                prefabSelector.onPrefabChanged();

                numHandled += 1;
                if (_shouldLimitLoading && numHandled >= _handledPrefabMax) {
                    break;
                }
            }

            if (numProcessed > 0) {
                _changedPrefabs.RemoveRange(0, numProcessed);
            }
        }

        public void addChangedPrefab(PrefabSelector prefabSelector) {
            _changedPrefabs.Add(prefabSelector);
        }
    }
}
