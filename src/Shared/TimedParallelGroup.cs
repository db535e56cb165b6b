/*
 * Drives the ITimedAction components of its direct children together. Each phase goes to each
 * child in sibling order, and children without one are skipped. The first child that returns false
 * stops the loop, and the group returns false. With no timed children, every phase returns true.
 */
using UnityEngine;

namespace Shared
{
	public class TimedParallelGroup : TimedGroup {

		public override bool beginTimedAction()
		{
			bool result = true;
			foreach(Transform child in transform)
			{
				ITimedAction timedAction = child.GetComponent(typeof(ITimedAction)) as ITimedAction;
				if (timedAction != null)
				{
					// Each child is given the group's duration before it begins, so all of them
					// span the same time.
					timedAction.Duration = Duration;
					result = timedAction.beginTimedAction();
					if (!result) {
						break;
					}
				}
			}
			return result;
		}
		
		public override bool updateTimedAction(float time)
		{
			bool result = true;
			foreach(Transform child in transform)
			{
				ITimedAction timedAction = child.GetComponent(typeof(ITimedAction)) as ITimedAction;
				if (timedAction != null)
				{
					result = timedAction.updateTimedAction(time);
					if (!result) {
						break;
					}
				}
			}
			return result;
		}
		
		public override bool endTimedAction()
		{
			bool result = true;
			foreach(Transform child in transform)
			{
				ITimedAction timedAction = child.GetComponent(typeof(ITimedAction)) as ITimedAction;
				if (timedAction != null)
				{
					result = timedAction.endTimedAction();
					if (!result) {
						break;
					}
				}
			}
			return result;
		}		
	}
}
