/*
 * A MonoBehaviour with no members and no behavior of its own.
 */
using UnityEngine;

namespace Shared {
    public class PrefabSelectOption : MonoBehaviour {
    }
}
