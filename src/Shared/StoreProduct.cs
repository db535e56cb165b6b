/*
 * Plain data for a store product, with display text and a numeric price, plus the states a product
 * purchase can pass through.
 */
using UnityEngine;

namespace Shared
{
	public struct StoreProduct
	{
		public string identifier;
		public string name;
		public string description;
		public string displayPrice;
		public string currency;
		public string countryCode;
		public float price;
	}

	public enum StoreProductState
	{
		Initial,
		Processing,
		Providable,
		Failed,
		Cancelled,
		Purchased,
	}
}
