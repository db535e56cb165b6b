/*
 * Per-scene singleton that stores queued actions and runs them during its own Update, newest
 * first, then drops the ones that ran.
 */
namespace Shared
{
	using System.Collections.Generic;
	
	public class LateUpdateManager : SingletonBehavior<LateUpdateManager>
	{
	    private List<System.Action> _actions = new List<System.Action>();
	    
	    protected override bool getIsCrossSceneBehavior() { return false; }

	    public void addAction(System.Action action)
	    {
	        _actions.Add(action);
	    }

	    public override void Update()
	    {
	        base.Update();

	        // The count is taken before the loop, so actions queued while others run stay for the
	        // next frame. If an action throws, nothing is removed and the whole batch runs again.
	        var count = _actions.Count;
	        for (int index = count - 1; index >= 0; --index)
	        {
	            var action = _actions[index];
	            action();
	        }
			_actions.RemoveRange(0, count);
	    }
	}
}
