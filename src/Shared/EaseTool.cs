/*
 * Easing between two values over a normalized time. GetEasingFunction wraps CallEasingFunction in
 * a delegate that remembers the ease type. CallEasingFunction sends Clerp to an angle blend and
 * otherwise scales end minus start by the curve value that GetCurveValue picks. The In, Out and
 * InOut helpers, plus Bounce, Back and Elastic, supply the shared curve shapes, and the Out and
 * InOut forms reuse the In shape by mirroring it.
 */
using System;

namespace Shared
{
	/// <summary>
	/// The easing curves named by EaseType. Each maps a normalized time (0 to 1) to a value that
	/// goes from start at 0 to end at 1; Back, Elastic and Spring overshoot on the way.
	/// </summary>
	public static class EaseTool
	{
		public delegate float EasingFunction(float start, float end, float value);

		public static EasingFunction GetEasingFunction(EaseType easeType)
		{
			// The lambda captures easeType, so every call runs the switch again for that type.
			return (start, end, value) => CallEasingFunction(easeType, start, end, value);
		}

		public static float CallEasingFunction(EaseType easeType, float start, float end, float value)
		{
			// Clerp bypasses the curve table, so value blends the angle linearly.
			if (easeType == EaseType.Clerp)
				return Clerp(start, end, value);
			// For example, InQuad from 2 to 6 at 0.5 gives In(0.5, 2) = 0.25, so the result is 2 +
			// 4 * 0.25 = 3.
			return start + (end - start) * GetCurveValue(easeType, value);
		}

		/// <summary>
		/// Eases an angle in degrees along the shorter way round; at 1 it equals end modulo 360.
		/// </summary>
		private static float Clerp(float start, float end, float value)
		{
			// Adding 540 makes the remainder's operand positive, since C# % keeps the sign. For
			// example, start 350 and end 10 give -340, then 200, then 20, so the angle turns 20
			// degrees forward and not 340 back.
			float delta = ((end - start) % 360f + 540f) % 360f - 180f;
			return start + delta * value;
		}

		private static float GetCurveValue(EaseType easeType, float t)
		{
			switch (easeType)
			{
				case EaseType.InQuad: return In(t, 2);
				case EaseType.OutQuad: return Out(t, 2);
				case EaseType.InOutQuad: return InOut(t, 2);
				case EaseType.InCubic: return In(t, 3);
				case EaseType.OutCubic: return Out(t, 3);
				case EaseType.InOutCubic: return InOut(t, 3);
				case EaseType.InQuart: return In(t, 4);
				case EaseType.OutQuart: return Out(t, 4);
				case EaseType.InOutQuart: return InOut(t, 4);
				case EaseType.InQuint: return In(t, 5);
				case EaseType.OutQuint: return Out(t, 5);
				case EaseType.InOutQuint: return InOut(t, 5);
				case EaseType.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
				case EaseType.OutSine: return MathF.Sin(t * MathF.PI / 2f);
				case EaseType.InOutSine: return (1f - MathF.Cos(t * MathF.PI)) / 2f;
				// Without the guard, t = 0 would give 2^-10, not exactly 0.
				case EaseType.InExpo: return (t <= 0f) ? 0f : MathF.Pow(2f, 10f * t - 10f);
				case EaseType.OutExpo: return (t >= 1f) ? 1f : 1f - MathF.Pow(2f, -10f * t);
				case EaseType.InOutExpo:
					if (t <= 0f || t >= 1f)
						return (t <= 0f) ? 0f : 1f;
					return (t < 0.5f) ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, 10f - 20f * t)) / 2f;
				case EaseType.InCirc: return 1f - MathF.Sqrt(1f - t * t);
				case EaseType.OutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
				case EaseType.InOutCirc:
					return (t < 0.5f) ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
				case EaseType.Spring:
					return (MathF.Sin(t * MathF.PI * (0.2f + 2.5f * t * t * t)) * MathF.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
				case EaseType.InBounce: return 1f - Bounce(1f - t);
				case EaseType.OutBounce: return Bounce(t);
				case EaseType.InOutBounce: return (t < 0.5f) ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
				case EaseType.InBack: return Back(t);
				case EaseType.OutBack: return 1f - Back(1f - t);
				case EaseType.InOutBack: return (t < 0.5f) ? Back(2f * t) / 2f : 1f - Back(2f - 2f * t) / 2f;
				case EaseType.InElastic: return Elastic(t);
				case EaseType.OutElastic: return 1f - Elastic(1f - t);
				case EaseType.InOutElastic: return (t < 0.5f) ? Elastic(2f * t) / 2f : 1f - Elastic(2f - 2f * t) / 2f;
				// Any type without a case returns t unchanged, which is linear.
				default: return t;
			}
		}

		private static float In(float t, int power)
		{
			return MathF.Pow(t, power);
		}

		private static float Out(float t, int power)
		{
			return 1f - MathF.Pow(1f - t, power);
		}

		private static float InOut(float t, int power)
		{
			// Each half squeezes the In curve into half the range. With power 2, t = 0.25 gives
			// 0.125 and t = 0.75 gives 0.875. Both halves meet at 0.5.
			return (t < 0.5f) ? In(2f * t, power) / 2f : 1f - In(2f - 2f * t, power) / 2f;
		}

		/// <summary>
		/// Falling-ball bounce ending at 1, as four parabolas.
		/// </summary>
		private static float Bounce(float t)
		{
			// 7.5625 is 2.75 squared, so the first parabola reaches exactly 1 at t = 1/d.
			const float n = 7.5625f;
			const float d = 2.75f;
			if (t < 1f / d)
				return n * t * t;
			// C# evaluates the left operand first, so t is shifted before the second factor reads
			// it, and the shifted value is squared.
			if (t < 2f / d)
				return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d)
				return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}

		/// <summary>
		/// Pulls back below 0 before rising to 1.
		/// </summary>
		private static float Back(float t)
		{
			const float s = 1.70158f;
			// At t = 1 this gives 2.70158 - 1.70158 = 1.
			return t * t * ((s + 1f) * t - s);
		}

		/// <summary>
		/// Growing oscillation that reaches 1 at t = 1.
		/// </summary>
		private static float Elastic(float t)
		{
			// The guard makes both ends exact and holds out-of-range t at 0 or 1.
			if (t <= 0f || t >= 1f)
				return (t <= 0f) ? 0f : 1f;
			return -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * 2f * MathF.PI / 3f);
		}
	}
}
