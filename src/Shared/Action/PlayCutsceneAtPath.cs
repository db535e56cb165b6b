using System;
using UnityEngine;
using CinemaDirector;
using Shared;

namespace Shared.Action
{
    /// <summary>
    /// Plays a cutscene loaded from Resources by path; nothing is applied when it ends.
    /// </summary>
    public class PlayCutsceneAtPath : PlayCutsceneBase
    {
        [SerializeField]
        string _path = default(string);

        protected override GameObject getCutscenePrefab()
        {
            // For example, a path of Intro loads Cutscenes/Intro. A missing asset gives null, so
            // updateAction ends as failed.
            return Resources.Load<GameObject>("Cutscenes/" + _path);
        }

        protected override void handleChanges()
        {
        }
    }
}
