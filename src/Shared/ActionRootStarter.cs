/*
 * A cutscene event that plays the ActionRoot on its actor when the timeline reaches it. The root
 * is looked up once in Initialize, and an actor without one makes Trigger do nothing.
 */
using CinemaDirector;
using UnityEngine;

namespace Shared
{
    [CutsceneItem("Action Root", "Play", new CutsceneItemGenre[]{})]
    public class ActionRootStarter : CinemaActorEvent
    {
        ActionRoot _actionRoot;

        public override void Initialize(GameObject actor)
        {
            if (actor != null)
            {
                _actionRoot = actor.GetComponent<ActionRoot>();
            }
        }

        public override void Trigger(GameObject actor)
        {
            if (_actionRoot != null)
            {
                _actionRoot.play();
            }
        }
    }
}
