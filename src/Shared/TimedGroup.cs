/*
 * Runs the same begin, per-frame update and end sequence as TimedAction, but for an action group,
 * and reports through endGroupAction. ElapsedTime is only zeroed by resetAction.
 */
using UnityEngine;
using System.Collections;


namespace Shared
{
	public abstract class TimedGroup : ActionGroup, ITimedAction
	{
		#region Fields

		[SerializeField] private float _duration;

		#endregion

		
		#region Abstract Methods

		public abstract bool beginTimedAction();
		public abstract bool updateTimedAction(float time);
		public abstract bool endTimedAction();

		#endregion



		#region Properties

		public float Duration
		{
			get { return _duration; }
			set	{ _duration = value; }
		}

		public float ElapsedTime { get; private set; }

		#endregion



		protected override IEnumerator updateActions()
		{
			bool didSucceed = false;

			if (beginTimedAction())
			{
				while (true)
				{
					didSucceed = updateTimedAction(ElapsedTime);
					if (didSucceed)
					{
						if (ElapsedTime < _duration)
						{
							yield return null;
							// Elapsed time is not clamped, so the last update can pass Duration.
							// With Duration 1 and frames of 0.4, the updates see 0, 0.4, 0.8 and
							// 1.2.
							ElapsedTime += Time.deltaTime;
						}
						else
						{
							didSucceed = endTimedAction();
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
			
			endGroupAction(didSucceed);
		}

		public override void resetAction()
		{
			base.resetAction();
			ElapsedTime = 0.0f;
		}
	}
}
