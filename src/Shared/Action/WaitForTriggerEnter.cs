/*
 * Makes WaitForTrigger finish when a matching collider enters the trigger.
 */
namespace Shared.Action
{
    public class WaitForTriggerEnter : WaitForTrigger
    {
        protected override bool getIsTriggerEnter()
        {
            return true;
        }
    }
}
