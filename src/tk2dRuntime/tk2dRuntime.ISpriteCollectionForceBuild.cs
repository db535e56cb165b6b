using UnityEngine;
using tk2dRuntime;

namespace tk2dRuntime
{
    /// <summary>
    /// Pairs a check against one specific collection with a parameterless rebuild.
    /// </summary>
    public interface ISpriteCollectionForceBuild
    {
        // This method is used to do a forced rebuild of inspector data.
        // Editor only (Might move to editor only interface)
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);

        // Force build
        void ForceBuild();
    }
}
