/*
 * A sealed, poolable sequence group whose pool-removal hook does nothing.
 */
using System.CodeDom;
using UnityEngine;

namespace Shared
{
    public sealed class SequenceGroup : SequenceGroupBase, IActionPoolObject
    {
        public void onRemoveFromPool()
        {
        }
    }
}
