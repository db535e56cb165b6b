// Stand-in for Cinema Director's track groups and tracks: DirectorGroup, ShotTrack, and
// ActorTrackGroup (the actor that actor events below it act on).
using UnityEngine;

namespace CinemaDirector
{
	public class DirectorGroup : MonoBehaviour { }

	public class ShotTrack : MonoBehaviour
	{
		public TimelineItem[] GetTimelineItems()
		{
			return GetComponentsInChildren<TimelineItem>();
		}
	}

	public class ActorTrackGroup : MonoBehaviour, IActorTrack
	{
		[SerializeField] Transform actor;

		public Transform Actor { get { return actor; } }
	}
}
