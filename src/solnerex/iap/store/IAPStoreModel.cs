using System;
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.iap;
using UnityEngine;

namespace solnerex.iap.store
{
	/// <summary>
	/// One store's products and what the signed-in account owns of them. Ownership comes only from
	/// the account's token; a purchase the store refuses grants nothing.
	/// </summary>
	public abstract class IAPStoreModel
	{
		private readonly Dictionary<ArchetypeID, IAPProduct> products = new Dictionary<ArchetypeID, IAPProduct>();
		private readonly HashSet<ArchetypeID> ownedProducts = new HashSet<ArchetypeID>();

		public ITokenParser TokenParser { get; set; }
		public IIAPProductProvider ProductProvider { get; set; }
		public bool Initialized { get; private set; }

		public static void LogStatic(string message)
		{
			Debug.Log("[IAPStore] " + message);
		}

		/// <summary>
		/// Loads the catalog; returns the error, or null once initialized.
		/// </summary>
		public string Initialize(string catalog)
		{
			if (ProductProvider == null)
			{
				return "No product provider for the store";
			}
			try
			{
				foreach (IAPProduct product in ProductProvider.LoadProducts(catalog))
				{
					products[product.ArchetypeID] = product;
				}
			}
			catch (Exception e)
			{
				return e.Message;
			}
			Initialized = true;
			return null;
		}

		public IAPProduct GetProduct(ArchetypeID id)
		{
			return products.TryGetValue(id, out IAPProduct product) ? product : null;
		}

		public bool Owns(ArchetypeID id)
		{
			return ownedProducts.Contains(id);
		}

		/// <summary>
		/// Owned products are those the account's token names; with no token, none.
		/// </summary>
		public void RefreshOwnedProducts()
		{
			ownedProducts.Clear();
			if (TokenParser == null || TokenParser.IsMissingToken())
			{
				LogStatic("no account token, nothing owned");
				return;
			}
			ownedProducts.UnionWith(TokenParser.GetProducts());
			LogStatic($"owned products: {ownedProducts.Count}");
		}

		/// <summary>
		/// The account's token under its scheme, or null when signed out.
		/// </summary>
		public string Authorization =>
			TokenParser == null || TokenParser.IsMissingToken() ? null : TokenParser.Principal + " " + TokenParser.Token;

		/// <summary>
		/// Asks the store to charge for the product; returns the store's refusal, or null when paid.
		/// </summary>
		public abstract string Purchase(IAPProduct product, string commerceURL, string authorization);
	}
}
