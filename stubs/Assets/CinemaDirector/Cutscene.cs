// Stand-in for Cinema Director's Cutscene: plays its timeline in game time from its own Update,
// fires the timeline items below it at their times and raises CutsceneFinished at Duration.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	public class Cutscene : MonoBehaviour
	{
		public enum CutsceneState { Inactive, Playing, Scrubbing, Paused }

		[SerializeField] float duration = 30f;

		CutsceneState state = CutsceneState.Inactive;
		float runningTime;
		float appliedTime = -1f; // Time the items were last brought to; below 0 before the start.
		bool initialized;

		public event CutsceneHandler CutsceneFinished;

		public CutsceneState State { get { return state; } }

		public float Duration { get { return duration; } }

		public float RunningTime { get { return runningTime; } }

		public DirectorGroup DirectorGroup { get { return GetComponentInChildren<DirectorGroup>(); } }

		/// <summary>Starts from the running time, or resumes when paused.</summary>
		public void Play()
		{
			initialize();
			CutsceneState previous = state;
			state = CutsceneState.Playing;
			if (previous == CutsceneState.Paused)
				foreach (TimelineItem item in items(true)) item.ResumeItem();
		}

		public void Pause()
		{
			if (state == CutsceneState.Inactive) return;
			state = CutsceneState.Paused;
			foreach (TimelineItem item in items(true)) item.PauseItem();
		}

		/// <summary>Stops and rewinds to the start.</summary>
		public void Stop()
		{
			state = CutsceneState.Inactive;
			runningTime = 0f;
			appliedTime = -1f;
			foreach (TimelineItem item in items(true)) item.StopItem();
		}

		/// <summary>Moves to the given time, running the items along the way as playing would.</summary>
		public void ScrubToTime(float newTime)
		{
			initialize();
			state = CutsceneState.Scrubbing;
			float time = Mathf.Clamp(newTime, 0f, duration);
			advance(time, time - runningTime, true);
		}

		/// <summary>Jumps to the given time without firing events; shots and audio follow.</summary>
		public void SetRunningTime(float time)
		{
			initialize();
			advance(Mathf.Clamp(time, 0f, duration), 0f, false);
		}

		void Update()
		{
			if (state != CutsceneState.Playing) return;
			float time = Mathf.Min(runningTime + Time.deltaTime, duration);
			advance(time, Time.deltaTime, true);
			if (time >= duration)
			{
				Stop();
				if (CutsceneFinished != null)
				{
					CutsceneEventArgs args = new CutsceneEventArgs();
					args.Cutscene = this;
					CutsceneFinished(this, args);
				}
			}
		}

		void initialize()
		{
			if (initialized) return;
			initialized = true;
			foreach (TimelineItem item in items(true)) item.InitializeItem();
		}

		void advance(float time, float deltaTime, bool isPlaying)
		{
			float from = appliedTime;
			runningTime = time;
			appliedTime = time;
			foreach (TimelineItem item in items(time >= from)) item.Step(from, time, deltaTime, isPlaying);
		}

		/// <summary>The items below the cutscene in order of fire time (backwards when not forward).</summary>
		List<TimelineItem> items(bool forward)
		{
			var sorted = new List<TimelineItem>();
			foreach (TimelineItem item in GetComponentsInChildren<TimelineItem>())
			{
				int at = 0;
				while (at < sorted.Count && sorted[at].Firetime <= item.Firetime) at++;
				sorted.Insert(at, item);
			}
			if (!forward) sorted.Reverse();
			return sorted;
		}
	}
}
