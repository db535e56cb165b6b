/*
 * Enumerations shared by the cutscene code: when playback is allowed, the kinds of timeline items
 * and tracks, how a cutscene starts, which property types can be animated, and the revert
 * behavior.
 */
namespace CinemaDirector
{
	public enum PlaybackMode
	{
		Disabled,
		Runtime,
		EditMode,
		RuntimeAndEdit
	}
	
	public enum CutsceneItemGenre
	{
		ActorItem,
		AudioClipItem,
		CameraShot,
		CurveClipItem,
		GlobalItem,
		MecanimItem,
		MultiActorCurveClipItem,
		TransformItem,
		ComponentItem,
	}

	public enum TimelineTrackGenre
	{
		GlobalTrack,
		ActorTrack,
		MultiActorTrack,
		CharacterTrack,
	}
	
	public enum StartMethod
	{
		OnStart,
		OnTrigger,
		None,
	}
	
	public enum PropertyTypeInfo
	{
		Color,
		Double,
		Float,
		Int,
		Long,
		/// <summary>
		/// Values follow declaration order, so None here is 5, not 0.
		/// </summary>
		None,
		Quaternion,
		Vector2,
		Vector3,
		Vector4,
	}
	
	public enum RevertMode
	{
		Revert,
		Finalize,
	}
}
