// Stand-in for Cinema Director's timeline items (TimelineItem, CinemaGlobalEvent, CinemaActorEvent,
// CinemaAudio, CinemaShot, Shot) and the CutsceneItem attribute; the Cutscene steps them through time.
using System;
using UnityEngine;

namespace CinemaDirector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class CutsceneItemAttribute : Attribute
	{
		public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres) { }
	}

	public class TimelineItem : MonoBehaviour
	{
		[SerializeField] float firetime;
		[SerializeField] float duration;

		public float Firetime { get { return firetime; } }

		public float Duration { get { return duration; } }

		public Cutscene Cutscene { get { return GetComponentInParent<Cutscene>(); } }

		internal virtual void InitializeItem() { }
		/// <summary>The timeline moved from one time to another (playing or scrubbing, or a jump).</summary>
		internal virtual void Step(float from, float to, float deltaTime, bool isPlaying) { }
		internal virtual void StopItem() { }
		internal virtual void PauseItem() { }
		internal virtual void ResumeItem() { }
	}

	/// <summary>Fires once when played past its time, and reverses when scrubbed back before it.</summary>
	public class CinemaGlobalEvent : TimelineItem
	{
		public virtual void Trigger() { }
		public virtual void Reverse() { }

		internal override void Step(float from, float to, float deltaTime, bool isPlaying)
		{
			if (!isPlaying) return;
			if (from < Firetime && to >= Firetime) Trigger();
			else if (from >= Firetime && to < Firetime) Reverse();
		}
	}

	/// <summary>An event on the actor of the ActorTrackGroup (any IActorTrack) above it.</summary>
	public class CinemaActorEvent : TimelineItem
	{
		public virtual void Initialize(GameObject actor) { }
		public virtual void Trigger(GameObject actor) { }
		public virtual void Reverse(GameObject actor) { }

		GameObject actor()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component component in t.GetComponents<Component>())
				{
					IActorTrack track = component as IActorTrack;
					if (track != null) return track.Actor != null ? track.Actor.gameObject : null;
				}
			return null;
		}

		internal override void InitializeItem() { Initialize(actor()); }

		internal override void Step(float from, float to, float deltaTime, bool isPlaying)
		{
			if (!isPlaying) return;
			if (from < Firetime && to >= Firetime) Trigger(actor());
			else if (from >= Firetime && to < Firetime) Reverse(actor());
		}
	}

	/// <summary>Plays the AudioSource on its object from Firetime for Duration.</summary>
	public class CinemaAudio : TimelineItem
	{
		bool isActive;
		bool hasStarted;

		AudioSource source { get { return GetComponent<AudioSource>(); } }

		public virtual void UpdateTime(float time, float deltaTime)
		{
			AudioSource audio = source;
			if (!hasStarted && audio != null) audio.Play();
			hasStarted = true;
		}

		public virtual void End()
		{
			hasStarted = false;
			AudioSource audio = source;
			if (audio != null) audio.Stop();
		}

		public virtual void Stop()
		{
			hasStarted = false;
			AudioSource audio = source;
			if (audio != null) audio.Stop();
		}

		public virtual void Pause()
		{
			AudioSource audio = source;
			if (audio != null) audio.Pause();
		}

		public virtual void Resume()
		{
			AudioSource audio = source;
			if (hasStarted && audio != null && !audio.isPlaying) audio.Play();
		}

		/// <summary>The timeline jumped; audioTime is relative to Firetime (negative before it).</summary>
		public virtual void SetTime(float audioTime)
		{
			if (audioTime < 0f || audioTime >= Duration) Stop();
		}

		internal override void Step(float from, float to, float deltaTime, bool isPlaying)
		{
			float local = to - Firetime, end = Firetime + Duration;
			bool inside = local >= 0f && to < end;
			if (!isPlaying) { isActive = false; SetTime(local); }
			else if (inside) { isActive = true; UpdateTime(local, deltaTime); }
			else if (from < end && to >= end) { isActive = false; End(); }
			else if (isActive && local < 0f) { isActive = false; SetTime(local); }
		}

		internal override void StopItem() { isActive = false; Stop(); }
		internal override void PauseItem() { if (isActive) Pause(); }
		internal override void ResumeItem() { if (isActive) Resume(); }
	}

	/// <summary>A camera shot: its camera is on while the timeline is inside the shot.</summary>
	public class CinemaShot : TimelineItem
	{
		public Camera shotCamera;

		public float CutTime { get { return Firetime; } }

		internal override void Step(float from, float to, float deltaTime, bool isPlaying)
		{
			if (shotCamera != null) shotCamera.enabled = to >= Firetime && to < Firetime + Duration;
		}

		internal override void StopItem()
		{
			if (shotCamera != null) shotCamera.enabled = false;
		}
	}

	public class Shot : CinemaShot { }
}
