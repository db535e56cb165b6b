using UnityEngine;
using System.Collections.Generic;


namespace Shared
{
	/// <summary>
	/// Counts quick successive taps anywhere on screen and maps the count to a selection index; a
	/// pause longer than _tapSpeed resets it.
	/// </summary>
	public class TapSelector : SelectorGroup, ITouchHandler
	{
		[SerializeField] private float _tapSpeed;

		private int _previousTapCount;
		private List<float> _tapTimes = new List<float>();

		
		/// <summary>
		/// Returns -1 when no selection is made this call; otherwise the zero-based index of the
		/// tap count, reported once per new count.
		/// </summary>
		protected override int getSelectedIndex(int maxIndex)
		{
			int lastIndex = -1;
			if (_tapTimes.Count > 0 && Time.time - _tapTimes[_tapTimes.Count - 1] <= _tapSpeed)
			{
				// We only need to track half of the maximum taps times, because we can ignore every other tap since those
				// represent when the touch is ending.
				int removeCount = _tapTimes.Count - (maxIndex * 2);
				if (removeCount > 0)
				{
					_tapTimes.RemoveRange(0, removeCount);
				}
			
				int focusTapIndex = _tapTimes.Count - 1;
				// An odd count means the latest entry is a touch start, so counting begins from
				// the last completed end.
				if (_tapTimes.Count % 2 == 1)
				{
					focusTapIndex--;
				}

				int tapCount = 0;
				for (int i = focusTapIndex; i > 0; i--)
				{
					if (_tapTimes[i] - _tapTimes[i - 1] <= _tapSpeed)
					{
						tapCount++;
					}
					else
					{
						break;
					}
				}

				// Divide the count by two because we are tracking indivudal started and ends, but actually we want to count
				// a tap as a start and end.
				int selectedIndex = (tapCount + 1) / 2;
				// The same count seen again yields 0, so lastIndex becomes -1 and each count is
				// reported only once.
				if (selectedIndex == _previousTapCount)
				{
					selectedIndex = 0;
				}
				else
				{
					_previousTapCount = selectedIndex;
				}

				lastIndex = selectedIndex - 1;
			}
			else
			{
				_previousTapCount = 0;
			}

			return lastIndex;
		}


		public override void Start()
		{
			base.Start();

			if (Application.isPlaying)
			{
				SingletonBehavior<TouchManager>.Instance.addTouchHandler(this);
			}
		}


		#region ITouchHandler implementation

		public virtual void onTouchesBegan(List<TouchData> touchData)
		{
			_tapTimes.Add(Time.time);
		}

		public virtual void onTouchesMoved(List<TouchData> touchData) { }

		public virtual void onTouchesEnded(List<TouchData> touchData)
		{
			_tapTimes.Add(Time.time);
		}

		public virtual void onTouchesCanceled(List<TouchData> touchData) { }

		// Don't ever call this directly, this is being called by TouchManager
		public virtual bool checkCollision(Vector2 position)
		{
			return true;
		}

		// Don't ever call this directly, this is being called by TouchManager
		public virtual int getTouchPriority()
		{
			return 0;
		}

		#endregion
	}
}
