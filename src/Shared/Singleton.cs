/*
 * Creates one T on the first read of Instance and returns that same object after that.
 */
namespace Shared
{
	public class Singleton<T> where T : class, new()
	{
	    private static T _instance;

	    public static T Instance
	    {
	    	get {
	    		if (_instance == null)
	    			_instance = System.Activator.CreateInstance<T>();
	    		return _instance;
	    	}
	    }
	}
}
