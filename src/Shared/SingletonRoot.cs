/*
 * Cross-scene singleton whose object survives scene loads and becomes the parent of other
 * cross-scene singletons. init renames that object.
 */
using UnityEngine;

namespace Shared
{
	public class SingletonRoot : SingletonBehavior<SingletonRoot> 
	{	    
	    protected override bool getIsCrossSceneBehavior()
	    {
	    	return true;
	    }
	    
	    protected override void init()
	    {
	    	base.init();
	    	name = "<Shared>";
	    }
	}
}
