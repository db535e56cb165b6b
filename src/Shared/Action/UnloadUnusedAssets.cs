/*
 * Starts Unity's unloading of unreferenced assets and returns without waiting for that operation
 * to finish.
 */
using System.Collections;

namespace Shared.Action
{
    public class UnloadUnusedAssets : ActionBehavior
    {
        protected override IEnumerator updateAction()
        {
            UnityEngine.Resources.UnloadUnusedAssets();
            return null;
        }
    }
}
