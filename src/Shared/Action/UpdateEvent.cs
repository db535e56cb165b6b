/*
 * Raises Event once on every timed update while the action runs, ignoring the time value.
 * Subscribers are dropped when the action is destroyed.
 */
namespace Shared.Action
{
    public class UpdateEvent : TimedAction
    {
        public delegate void ActionDelegate();
        public event ActionDelegate Event;

        protected override void onDestroyAction()
        {
            Event = null;
        }

        public override bool beginTimedAction()
        {
            return true;
        }

        public override bool updateTimedAction(float time)
        {
            if (Event != null)
                Event();

            return true;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
