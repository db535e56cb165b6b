/*
 * Playback states of a video texture: paused, playing, or finished.
 */
using UnityEngine;

namespace Shared
{
	public enum VideoTextureState
	{
		Paused,
		Playing,
		Done
	}

}
