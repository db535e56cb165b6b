/*
 * Contract for objects that receive touches in phases, each phase passing a list of TouchData,
 * plus a position hit test and a priority value.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared;

namespace Shared
{
    public interface ITouchHandler {
        void onTouchesBegan( List<TouchData> touchDataList );
        void onTouchesMoved( List<TouchData> touchDataList );
        void onTouchesEnded( List<TouchData> touchDataList );
        void onTouchesCanceled( List<TouchData> touchDataList );

        bool checkCollision( Vector2 position );
        int  getTouchPriority();
    }
}
