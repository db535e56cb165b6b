/*
 * Action that finds the first Player under the current scene and calls makeIdle on it.
 */
using System.Collections;
using Shared;

using MainGame.Action;
using MainGame;

namespace MainGame.Action
{
    public class MakePlayerIdle : ActionBehavior
    {
        protected override IEnumerator updateAction()
        {
            Player player = Scene.Current().GetComponentInChildren<Player>();
            player.makeIdle();

            return null;
        }
    }
}
