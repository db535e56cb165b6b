/*
 * Tweens a Vector3 on a target's transform over the action's duration; subclasses supply the start
 * and end values and apply the result. An easer with one value per axis is built in
 * beginTimedAction and sampled at the elapsed time on each update. Axes left out of the mask are
 * held at the start value.
 */
using UnityEngine;


namespace Shared
{
	public abstract class VectorTweenAction : TimedAction
	{
		#region Fields

		[SerializeField] private ActionTarget _target = ActionTarget.Create<GameObject>();
		[SerializeField, Bitmask(typeof(VectorTweenComponent))] private VectorTweenComponent _vectorComponents = VectorTweenComponent.All;
		[SerializeField] private EaseType _easeType;
		
		private VectorEaser _easer;
		private Vector3 _endVector;

		#endregion


		#region Abstract Methods

		protected abstract bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end);
		protected abstract void setVector(Transform targetTransform, Vector3 value);
		
		#endregion


		#region Properties

		public GameObject Target
		{
			get { return _target.getObject<GameObject>(this); }
			set	{ _target.setObject(value); }
		}

		public EaseType EaseType
		{
			get { return _easeType; }
			set	{ _easeType = value; }
		}

		public VectorTweenComponent VectorComponents
		{
			get { return _vectorComponents; }
			set	{ _vectorComponents = value; }
		}

		public Vector3 TweenLeft { get; private set; }

		#endregion



		public override bool beginTimedAction()
		{
			bool didSucceed = false;
			GameObject target = Target;
			TweenLeft = Vector3.zero;
			if (target != null)
			{
				Vector3 startVector = Vector3.zero;
				_endVector = Vector3.zero;
				if (getEndVectors(target.transform, ref startVector, ref _endVector))
				{
					// The easer is only created here, so updateTimedAction depends on a successful
					// begin, which TimedAction ensures before any update.
					_easer = new VectorEaser(Duration, _easeType, 3);
					_easer.addValue(startVector[0], _endVector[0]);
					_easer.addValue(startVector[1], _endVector[1]);
					_easer.addValue(startVector[2], _endVector[2]);
					didSucceed = true;
				}
			}
			return didSucceed;
		}

		public override bool updateTimedAction(float time)
		{
			bool didSucceed = false;
			GameObject target = Target;
			if (target != null)
			{
				_easer.setCurrentTime(time);
				Vector3 currentValue = new Vector3(_easer.getValueAtIndex(0), _easer.getValueAtIndex(1), _easer.getValueAtIndex(2));
				Vector3 startVector = Vector3.zero;
				// The end vector is fetched again each frame for TweenLeft, but the easer keeps
				// the values captured in beginTimedAction.
				if (getEndVectors(target.transform, ref startVector, ref _endVector))
				{
					// TweenLeft is measured before masking. An eased value of (5,2,0) heading to
					// (10,4,0) gives (5,2,0) even when only X is tweened.
					TweenLeft = _endVector - currentValue;
					if (_vectorComponents != VectorTweenComponent.All)
					{
						if ((_vectorComponents & VectorTweenComponent.X) == 0)
						{
							// Excluded axes take the start value returned by getEndVectors on this
							// frame.
							currentValue.x = startVector.x;
						}
						if ((_vectorComponents & VectorTweenComponent.Y) == 0)
						{
							currentValue.y = startVector.y;
						}
						if ((_vectorComponents & VectorTweenComponent.Z) == 0)
						{
							currentValue.z = startVector.z;
						}
					}
					setVector(target.transform, currentValue);
					didSucceed = true;
				}
			}
			return didSucceed;
		}

		public override bool endTimedAction()
		{
			return true;
		}
	}
}
