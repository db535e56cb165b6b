using Shared;
using System;

namespace MiniGame
{
	/// <summary>
	/// Not cross-scene, so the cooldown starts over, already full, each time the scene loads.
	/// </summary>
	public class HintManager : SingletonBehavior<HintManager>
	{
		/// <summary>
		/// The time a hint was used (in UTC time).
		/// </summary>
		private DateTime _hintTime;

		protected override bool getIsCrossSceneBehavior()
		{
			return false;
		}

		protected override void init()
		{
			base.init();

			// Start far in the past so the hint bar is already filled up at game start.
			_hintTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		}

		public void useHint()
		{
			_hintTime = DateTime.UtcNow;
		}

		/// <summary>
		/// Gets the current hint count ( as a value ranging from 0-1).
		/// </summary>
		public float getHintCount()
		{
			// Cool-down in seconds before hint can be used again.
			const float hintCooldown = 30;

			// The elapsed time since the last use is clamped to 0-1 over 30 s; it is 1 whenever 30
			// s or more have passed.
			float elapsedSeconds = (float)(DateTime.UtcNow - _hintTime).TotalSeconds;
			return UnityEngine.Mathf.Clamp01(elapsedSeconds / hintCooldown);
		}
	}
}
