/*
 * Pairs a pushed UiObject with the transition used to push it, so a pop can undo that same
 * transition; both values are set only by the constructor.
 */
namespace Shared
{
    public class UiObjectPushInfo
    {

        // Properties.
        public UiObject UiObject { get; private set; }
        public UiTransition Transition { get; private set; }

        // Public.
        public UiObjectPushInfo(UiObject uiObject, UiTransition transition)
        {
            this.UiObject = uiObject;
            this.Transition = transition;
        }

    }

}
