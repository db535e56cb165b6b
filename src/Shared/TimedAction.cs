/*
 * Runs a timed action as a coroutine: begin, then one update per frame with the elapsed time
 * clamped to Duration, then end. It finishes with the result of the last step that ran, and any
 * false result stops it early.
 */
using UnityEngine;
using System.Collections;


namespace Shared
{
	public abstract class TimedAction : ActionBehavior, ITimedAction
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



		protected override IEnumerator updateAction()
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
							ElapsedTime += Time.deltaTime;
							// The clamp makes the final update see exactly Duration. With Duration
							// 1 and frames of 0.4, the updates see 0, 0.4, 0.8 and 1.
							if (ElapsedTime > _duration)
							{
								ElapsedTime = _duration;
							}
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
			
			endAction(didSucceed);
		}

		public override void resetAction()
		{
			base.resetAction();
			ElapsedTime = 0.0f;
		}
	}
}
