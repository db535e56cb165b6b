/*
 * Interfaces for actions that run over a set duration through begin, update and end calls, each
 * returning a bool, and for pooled objects told when they leave the pool.
 */
using UnityEngine;

namespace Shared
{
    public interface ITimedAction
    {
        float Duration{ get; set; }

        float ElapsedTime{ get; }

        bool beginTimedAction();

        bool updateTimedAction( float time );

        bool endTimedAction();
    }

    public interface IActionPoolObject
    {
        void onRemoveFromPool();
    }
}
