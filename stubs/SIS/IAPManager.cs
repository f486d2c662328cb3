// Stand-in for the SIS shop's IAPManager: the shop's items from shop.json; no store here, so purchases are refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
	public class IAPCurrency
	{
		public string name;
		public int amount;
	}

	public class IAPObject
	{
		public string id;
		public string realPrice;
		public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
	}

	public class IAPManager : MonoBehaviour
	{
		class NoStore : IStoreController
		{
			public ProductCollection products { get { return new ProductCollection(); } }
		}

		public static event Action<string> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static IStoreController controller = new NoStore();

		static List<IAPObject> items;
		static IAPManager instance;
		readonly List<string> asked = new List<string>();

		void Awake() { instance = this; }

		public static IAPObject GetIAPObject(string id)
		{
			if (items == null)
				items = JsonSerializer.Deserialize<List<IAPObject>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shop.json")),
					new JsonSerializerOptions { IncludeFields = true });
			return items.Find(item => item.id == id);
		}

		// The store's answer comes on the next frame, through purchaseFailedEvent.
		public static void PurchaseProduct(string id)
		{
			Debug.Log("IAPManager: purchase " + id);
			if (instance == null)
				new GameObject("IAPManager").AddComponent<IAPManager>();
			instance.asked.Add(id);
		}

		void Update()
		{
			string[] ids = asked.ToArray();
			asked.Clear();
			foreach (string id in ids)
				if (purchaseFailedEvent != null)
					purchaseFailedEvent("PurchasingUnavailable");
		}

		// Only for tests: the store accepts the purchase of a shop item, which then is owned (or its coins added).
		public static void SimulatePurchaseForTest(string id)
		{
			IAPObject item = GetIAPObject(id);
			if (item == null)
				throw new ArgumentException("no shop item " + id);
			if (item.virtualPrice.Count == 0) {
				DBManager.SetToPurchased(id);
				DBManager.Save();
			}
			foreach (IAPCurrency coins in item.virtualPrice)
				DBManager.IncreaseFunds(coins.name, coins.amount);
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(id);
		}
	}
}
