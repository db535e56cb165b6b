/*
 * Component with an empty Awake, listed in the component menu and running in edit mode.
 */
using UnityEngine;

namespace Shared
{
    [AddComponentMenu("Shared/Temporary Object")]
    [ExecuteInEditMode]
    public class TemporaryObject : MonoBehaviour
    {
        public void Awake()
        {
        }
    }
}
