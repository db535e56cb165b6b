/*
 * States a store manager can report: ready, fetching products, restoring transactions, or error.
 */
using UnityEngine;

namespace Shared
{
	public enum StoreManagerState
	{
		Ready,
		RequestingProducts,
		RestoringTransactions,
		Error
	}
}
