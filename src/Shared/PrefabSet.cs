/*
 * A MonoBehaviour with no members, listed in the component menu under Shared/Prefab/Set.
 */
using UnityEngine;

namespace Shared {
    [AddComponentMenu("Shared/Prefab/Set")]
    public class PrefabSet : MonoBehaviour {
    }
}
