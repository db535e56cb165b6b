/*
 * Loading states of a web view, from initial through loaded or error.
 */
using UnityEngine;

namespace Shared
{
	public enum WebViewState
	{
		Initial,
		Loading,
		Loaded,
		Error
	}

}
