/*
 * Abstract transition hook that UiManager calls with the live-entry stack: doTransition before a
 * push, and undoTransition after a pop has removed its entry.
 */
using System.Collections.Generic;

namespace Shared
{
    public abstract class UiTransition
    {

        // Public.
        public abstract void doTransition(List<UiObjectPushInfo> objectStack);
        public abstract void undoTransition(List<UiObjectPushInfo> objectStack);

    }

}
