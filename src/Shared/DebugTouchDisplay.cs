/*
 * Animates a touch marker purely through three float properties on its renderer's material. After
 * startEnlarge, Update grows _Distance from 0 to 0.8 over the enlarge time, then raises
 * _InsideFactor from 0 to 10 over the catch-up time, with the two phases sharing _deltaTime.
 * shrink jumps both values to their maxima, and Update then lowers _Distance back to 0 over the
 * shrink time before destroying the marker's GameObject.
 */
using UnityEngine;

namespace Shared
{
	/// <summary>
	/// デバッグ用のタッチトラッキング中に表示する画像。シェーダで動作を作り込んでいる。
	/// </summary>
	public class DebugTouchDisplay : MonoBehaviour
	{
		[SerializeField]
		float _enlargeTime;

		[SerializeField]
		float _catchUpTime;
		
		[SerializeField]
		float _shrinkTime;

		float _deltaTime;
		bool _isEnlarged;
		bool _isCaughtUp;
		bool _isShrinking;

		float _maxDistance = 0.8f;
		float _maxInsideFactor = 10.0f;

		public float EnlargeTime { set { _enlargeTime = value; } }
		public float CatchUpTime { set { _catchUpTime = value; } }
		public float ShrinkTime { set { _shrinkTime = value; } }

		public void Start()
		{
			startEnlarge();
		}

		/// <summary>
		/// Restarts from the empty look; Start calls it, and calling it again rewinds an enlarge or
		/// a shrink in progress.
		/// </summary>
		public void startEnlarge()
		{
			_isEnlarged = false;
			_isShrinking = false;
			_isCaughtUp = false;

			_deltaTime = 0.0f;

			setDistance(0.0f);
			setInsideFactor(0.0f);
			setOutsideFactor(10.0f);
		}

		public void Update()
		{
			if (!_isEnlarged)
			{
				_deltaTime += Time.deltaTime;
				if (_deltaTime < _enlargeTime)
				{
					// Quadratic ease-in: with an enlarge time of 0.5 s, at 0.25 s p is 0.5 and
					// _Distance is 0.8 × 0.25 = 0.2.
					var p = _deltaTime / _enlargeTime;
					setDistance(Mathf.Lerp(0.0f, _maxDistance, p * p));
				}
				else
				{
					// Carries the overshoot into the catch-up phase; the catch-up step adds this
					// frame's delta again, so it is taken off here and the result can go negative,
					// which is clamped there.
					_deltaTime -= _enlargeTime + Time.deltaTime;
					_isEnlarged = true;
					setDistance(_maxDistance);
				}
			}

			if (_isEnlarged && !_isCaughtUp)
			{
				_deltaTime += Time.deltaTime;

				// Example: with an enlarge time of 0.5 s, a 0.03 s frame that reaches 0.51 leaves
				// 0.51 − 0.53 = −0.02, and this block in the same frame adds 0.03 back, so
				// catch-up starts at 0.01 s.
				if (_deltaTime < 0.0f)
				{
					_deltaTime = 0.0f;
				}

				if (_deltaTime < _catchUpTime)
				{
					setInsideFactor(Mathf.Lerp(0.0f, _maxInsideFactor, _deltaTime / _catchUpTime));
				}
				else
				{
					_deltaTime = 0.0f;
					_isCaughtUp = true;
					setInsideFactor(_maxInsideFactor);
				}
			}

			// Runs only after shrink, which also sets both earlier flags so the blocks above are
			// skipped; _deltaTime restarts from 0 there.
			if (_isShrinking)
			{
				_deltaTime += Time.deltaTime;
				if (_deltaTime < _shrinkTime)
				{
					setDistance(Mathf.Lerp(_maxDistance, 0.0f, _deltaTime / _shrinkTime));
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}

		public void shrink()
		{
			_isEnlarged = true;
			_isCaughtUp = true;
			_isShrinking = true;
			
			_deltaTime = 0.0f;

			setDistance(_maxDistance);
			setInsideFactor(_maxInsideFactor);
		}

		void setDistance(float dist)
		{
			// Renderer.material hands back this renderer's own material instance, so each marker
			// animates independently of the others.
			GetComponent<Renderer>().material.SetFloat("_Distance", dist);
		}

		void setOutsideFactor(float outsideFactor)
		{
			GetComponent<Renderer>().material.SetFloat("_OutsideFactor", outsideFactor);
		}

		void setInsideFactor(float insideFactor)
		{
			GetComponent<Renderer>().material.SetFloat("_InsideFactor", insideFactor);
		}
	}
}
