/*
 * MonoBehaviour singleton base. When Instance is read and no instance exists, it builds a host
 * object with the component, lets createInstance offer a replacement, and registers whichever one
 * is kept. SetInstance destroys any earlier instance's object before calling init on the new one.
 * Awake registers too, so a component that appears later replaces the current instance. Subclasses
 * that report themselves as cross-scene are placed under SingletonRoot, whose own object survives
 * scene loads.
 */
using UnityEngine;

namespace Shared
{
	public abstract class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T>
	{
	    private static T _instance;

	    public static T Instance
	    {
	        get
	        {
	            if (_instance == null)
	            {
	                var tempGameObject = new GameObject("<" + typeof(T).ToString() + ">");
					// AddComponent runs Awake right away on this active new object, so
					// tempInstance is already registered through SetInstance before createInstance
					// is asked.
					var tempInstance = tempGameObject.AddComponent<T>();	// Add component first to initilize fields.
	                var instance = tempInstance.createInstance();
	                if (instance == null)
	                {
		                // Registering again here does nothing, because tempInstance is already the
		                // current instance.
		                SetInstance(tempInstance);
	                }
	                else
	                {
	                	Destroy(tempGameObject);
		                SetInstance(instance);
	                }
	            }
	            return _instance;
	        }
	    }

        protected static void SetInstance(T instance)
        {
        	// Passing the current instance again skips both the destruction and a second init.
        	if (_instance != instance)
        	{
        		if (_instance != null)
        			Destroy(_instance.gameObject);

				_instance = instance;
                _instance.init();
                _instance.transform.SetSiblingIndex(-1);
        	}
        }

        protected virtual void init()
        {
        }

		protected virtual T createInstance()
		{
			return null;
		}

		protected abstract bool getIsCrossSceneBehavior();

	    public virtual void Awake()
	    {
	    	SetInstance(this as T);

	    	if (getIsCrossSceneBehavior())
	    	{
		    	// DontDestroyOnLoad is applied only to the root. Other cross-scene singletons are
		    	// parented under it and survive with it, and reading SingletonRoot.Instance
		    	// creates the root if it is missing.
		    	if (this is SingletonRoot)
		    	{
		    		DontDestroyOnLoad(gameObject);
		    	}
		    	else
		    	{
		    		transform.parent = SingletonRoot.Instance.transform;
		    		name = typeof(T).Name;
				}
			}
	    }

		public virtual void Start()
		{
		}

	    public virtual void Update()
	    {
	    }

	    public virtual void OnDestroy()
	    {
	    }

	    public virtual void OnApplicationQuit()
	    {
	        // Every singleton sets AppTool.IsQuitting when the application quits.
	        AppTool.IsQuitting = true;
	    }

	    public void dummyCall()
	    {

	    }
	}
}
