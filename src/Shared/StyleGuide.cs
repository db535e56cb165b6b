using UnityEngine;

namespace Shared
{
	public class StyleGuide : MonoBehaviour
	{
		// Constants
		
		// Enums
		
		// Inner and Anonymous Classes

		// Variables
		[SerializeField]
		private int _serializedField;

		private float _memberVariable;

		private int _property;

		private static float _staticVariable;

		// Properties
		public int SingleLineProperty
		{ get; set; }

		public int MultiLineProperty
		{
			get { return _property; }
			set { _property = value; }
		}

		// Awake and Start
		public void Start()
		{
			// Always uses curly braces for single-line and multi-line blocks.
			// Always put a space between operators.
			int a = 0;
			// a starts at 0, so the result stays 0 and the loop serves only as a formatting
			// example.
			for (int i = 0; i < 10; ++i)
			{
				if (i % 2 == 0)
				{
					a *= i;
				}
				else
				{
					// When i is odd it is never 0, so the division cannot divide by zero.
					a /= i;
				}
			}
		}

		// Update and LateUpdate

		public void Update()
		{
			// No empty loops.
			while (true)
				break; //!!!!!Bad style: empty loops.
		}

		// Other Unity methods

		// Methods
		public bool getSomeFlag()
		{
			//no assignments in conditional expresssions, it's confusing and error prone.
			bool flag = false;
			return flag;
		}

		// Static methods
		public static float CalculateSomething(bool flag, float x, float y)
		{
			float someResult = 0f;
			if (flag)
			{
				// y of 0 gives infinity or NaN, because this is float division.
				someResult = x / y;
			}
			else
			{
				someResult = x * y;
			}

			return someResult;
		}

		// Clean up
	}
}
