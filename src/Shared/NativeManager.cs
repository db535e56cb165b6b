/*
 * Declares a singleton whose getIsCrossSceneBehavior override returns true.
 */
namespace Shared {
    public class NativeManager : SingletonBehavior<NativeManager> {
	    protected override bool getIsCrossSceneBehavior() {
		    return true;
	    }
    }
}
