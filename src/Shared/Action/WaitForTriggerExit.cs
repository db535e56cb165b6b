/*
 * Makes WaitForTrigger finish when a matching collider leaves the trigger.
 */
namespace Shared.Action
{
    public class WaitForTriggerExit : WaitForTrigger
    {
        protected override bool getIsTriggerEnter()
        {
            return false;
        }
    }
}
