/*
 * Contracts for tracks that expose a single actor or a list of actors, plus an internal contract
 * for objects that can be optimized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	public interface IActorTrack
	{
		Transform Actor
		{ get; }
	}

	public interface IMultiActorTrack
	{
		List<Transform> Actors
		{ get; }
	}

	interface IOptimizable
	{
		void Optimize();
		
		bool CanOptimize
		{ get; set; }
	}
}
