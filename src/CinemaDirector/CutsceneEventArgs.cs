/*
 * Defines event argument classes and matching delegate signatures for shot begin, shot end and
 * cutscene events, each carrying the related object.
 */
using System;

namespace CinemaDirector
{
	public delegate void ShotBeginsEventHandler( object sender, ShotEventArgs e );
	public delegate void ShotEndsEventHandler( object sender, ShotEventArgs e );
	public delegate void CutsceneHandler( object sender, CutsceneEventArgs e );

	public class CutsceneEventArgs : EventArgs 
	{
		public Cutscene Cutscene;
	}
	
	public class ShotEventArgs : EventArgs 
	{
		public Shot Shot;
	}
}
