// Stand-in for the maker's IWUtilsBridge library's IWIAPManager, the store: knows the products Init names that its catalogue (store.txt beside this library) sells, and answers every purchase "not paid" unless a test sets PaidForTests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class IWIAPManager
{
	private static IWIAPManager instance;

	// For tests only (nothing in the game or the host sets it): while true, a purchase of a known product is paid.
	public static bool PaidForTests;

	private string[] productIds;

	public static IWIAPManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new IWIAPManager();
			}
			return instance;
		}
	}

	public void Init(string[] productIds, string publicKey)
	{
		this.productIds = productIds;
		Debug.Log("IWIAPManager: store set up with " + productIds.Length + " products");
	}

	// The products named at Init that the store sells, with their prices; null before Init.
	public void GetProductsInfo(Action<List<IWIAPProduct>> callback)
	{
		if (productIds == null)
		{
			callback(null);
			return;
		}
		Dictionary<string, IWIAPProduct> catalogue = Catalogue();
		callback(productIds.Where(catalogue.ContainsKey).Select(id => catalogue[id]).ToList());
	}

	// Answers (paid, null): a store purchase is never a deferred Facebook payment.
	public void PurchaseConsumableProduct(string productId, Action<bool, FBDeferredPayment> callback)
	{
		bool paid = PaidForTests && productIds != null && productIds.Contains(productId) && Catalogue().ContainsKey(productId);
		Debug.Log("IWIAPManager: purchase of " + productId + (paid ? " paid" : " not paid"));
		callback(paid, null);
	}

	// Would check the Facebook payments still waiting; the store has none.
	public void GrabPaymentsInfo()
	{
		Debug.Log("IWIAPManager: no payments waiting");
	}

	private static Dictionary<string, IWIAPProduct> Catalogue()
	{
		string file = Path.Combine(Path.GetDirectoryName(typeof(IWIAPManager).Assembly.Location), "IWUtilsBridge", "store.txt");
		Dictionary<string, IWIAPProduct> products = new Dictionary<string, IWIAPProduct>();
		foreach (string line in File.ReadAllLines(file))
		{
			if (line.Trim().Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Trim().Split(new char[] { ' ' }, 4);
			products[parts[0]] = new IWIAPProduct(parts[0], parts.Length > 3 ? parts[3] : parts[0], parts[1], "", parts[2]);
		}
		return products;
	}
}
