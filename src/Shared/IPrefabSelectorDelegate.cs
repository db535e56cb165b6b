/*
 * Callback contract that receives a PrefabSelector once it reports being loaded.
 */
using UnityEngine;

namespace Shared
{
    public interface IPrefabSelectorDelegate
    {
        void onPrefabSelectorLoaded( PrefabSelector prefabSelector );
    }
}
