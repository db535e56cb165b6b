/*
 * Cross-scene singleton over the native in-app store. Requesting products, restoring and buying
 * each create a NativeCallback and pass its handle to native code, so onDone runs through that
 * callback object. State queries cast native ints to StoreProductState or StoreManagerState.
 * Product details are filled into StoreProduct values by native code, either all at once after the
 * count is read or one product by id.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace Shared {
	public class StoreManager : SingletonBehavior<StoreManager> {
		[DllImport("shared")]
		private static extern bool Shared_StoreManager_GetDidRequestProducts();
		
		[DllImport("shared")]
		private static extern void Shared_StoreManager_RequestProducts(IntPtr onDoneCallback, string[] productId, int productCount);

		[DllImport("shared")]
		private static extern void Shared_StoreManager_RestoreTransactions(IntPtr onDoneCallback);
		
		[DllImport("shared")]
		private static extern void Shared_StoreManager_BuyProduct(IntPtr onDoneCallback, string productId);
		
		[DllImport("shared")]
		private static extern int Shared_StoreManager_GetProductState(string productId);
		
		[DllImport("shared")]
		private static extern int Shared_StoreManager_GetState();

		[DllImport("shared")]
		private static extern void Shared_StoreManager_ProvideProduct(string productId);

		[DllImport("shared")]
		private static extern int Shared_StoreManager_GetProductCount();

		/// <summary>
		/// [In, Out] makes the values native code writes into the array elements come back to the
		/// managed array.
		/// </summary>
		[DllImport("shared")]
		private static extern void Shared_StoreManager_GetProducts([In, Out] StoreProduct[] products, int productCount);

		[DllImport("shared")]
		private static extern void Shared_StoreManager_GetProduct(ref StoreProduct product, string productId);
		
		protected override bool getIsCrossSceneBehavior() {
			return true;
		}
		
		public bool getDidRequestProducts() {
			return Shared_StoreManager_GetDidRequestProducts();
		}
		
		/// <summary>
		/// With params, a call with no ids sends an empty array and a count of 0.
		/// </summary>
		public void requestProducts(System.Action onDone, params string[] productIds) {
			NativeCallback callback = NativeCallback.Create(onDone);
			Shared_StoreManager_RequestProducts(callback.Handle, productIds, productIds.Length);
		}
		
		public void buyProduct(string productId, Action<string> onDone) {
			// The wrapper hands the bought product id to onDone and skips the call when onDone is
			// null.
			NativeCallback callback = NativeCallback.Create(() => {
				if (onDone != null) {
					onDone(productId);
				}
			});
			
			Shared_StoreManager_BuyProduct(callback.Handle, productId);
		}
		
		public void provideProduct(string productIdentifier) {
			Shared_StoreManager_ProvideProduct(productIdentifier);
		}
		
		public StoreProductState getProductState(string productId) {
			int nativeProductState = Shared_StoreManager_GetProductState(productId);
			// The enum cast does no range check, so an int with no matching member is kept as is.
			return (StoreProductState)nativeProductState;
		}
		
		public StoreManagerState getState() {
			int nativeState = Shared_StoreManager_GetState();
			return (StoreManagerState)nativeState;
		}

		public void restoreTransactions(System.Action onDone) {
			NativeCallback callback = NativeCallback.Create(onDone);
			Shared_StoreManager_RestoreTransactions(callback.Handle);
		}
		
		public int getProductCount() {
			return Shared_StoreManager_GetProductCount();
		}

		public StoreProduct[] getProducts() {
			// Returns an empty array, never null, when the count is zero or negative.
			StoreProduct[] products = new StoreProduct[0];

			int productCount = getProductCount();
			if (productCount > 0) {
				products = new StoreProduct[productCount];
				// The count is read first so the array fits it; for example, a count of 3
				// allocates three elements for native code to fill.
				Shared_StoreManager_GetProducts(products, productCount);
			}

			return products;
		}
		
		public StoreProduct getProduct(AppText productId) {
			return getProduct(productId.ToString());
		}
		
		public StoreProduct getProduct(string productId) {
			// A new StoreProduct is passed by reference for native code to fill for the given id.
			StoreProduct product = new StoreProduct();
			Shared_StoreManager_GetProduct(ref product, productId);
			return product;
		}
	}
}
