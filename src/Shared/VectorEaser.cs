/*
 * Eases any number of start and end pairs over one shared clock. Values are added as parallel
 * entries, and update or setCurrentTime advance the clock. getValueAtIndex passes each pair, with
 * the clamped normalized time, to EaseTool using the chosen ease type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared {
	
	public class VectorEaser {

		private EaseType _easeType;
		private float _currentTime;
		private float _duration;
		private float _normalizedTime;
		private float _delayTime;
		private List<float> _startValues;
		private List<float> _endValues;

		public float NormalizedTime { get { return _normalizedTime; } }

		public VectorEaser(float duration, EaseType easeType, int capacity) {
			_easeType = easeType;
			_currentTime = 0;
			_delayTime = 0;
			_duration = duration;

			// A zero or negative duration is stored as 0 and counts as finished at once, with the
			// normalized time already 1.
			if (_duration <= 0) {
				_duration = 0;
				_normalizedTime = 1;
			}

			_startValues = new List<float>(capacity);
			_endValues = new List<float>(capacity);
		}

		public void addValue(float startValue, float endValue) {
			_startValues.Add(startValue);
			_endValues.Add(endValue);
		}

		public void update() {
			setCurrentTime(_currentTime + Time.deltaTime);
		}

		public void setCurrentTime(float time) {
			_currentTime = time;

			float currentDuration = _currentTime - _delayTime;
			// Example: a 2 s duration with no delay gives 0.25 at 0.5 s. The division runs only
			// when the elapsed time lies strictly between 0 and the duration, so a zero duration
			// never divides.
			if (currentDuration >= _duration) {
				_normalizedTime = 1;
			} else if (currentDuration > 0) {
				_normalizedTime = currentDuration / _duration;
			} else {
				_normalizedTime = 0;
			}
		}

		public float getValueAtIndex(int index) {
			return getValueAtTime(_startValues[index], _endValues[index], _normalizedTime);
		}

		public float getEndValue(int index) {
			return _endValues[index];
		}

		public bool getIsDone() {
			return (_currentTime - _delayTime) >= _duration;
		}

		/// <summary>
		/// Subclasses can override this to change how one pair is interpolated.
		/// </summary>
		protected virtual float getValueAtTime(float start, float end, float time) {
			return EaseTool.CallEasingFunction(_easeType, start, end, time);
		}
	}
}
