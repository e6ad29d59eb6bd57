// Stand-in for Xamarin.InAppBilling: a store that connects at once, knows no products and sells nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.InAppBilling
{
	public static class ItemType
	{
		public const string Product = "inapp";
	}

	public class Product
	{
		public string Title { get; set; }
		public string Price { get; set; }
	}

	public interface IInAppBillingHandler
	{
		Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType);
		bool BuyProduct(Product product);
	}

	public class InAppBillingServiceConnection
	{
		public InAppBillingServiceConnection(Context activity, string publicKey)
		{
		}

		public event Action OnConnected;

		public IInAppBillingHandler BillingHandler { get; private set; }

		public void Connect()
		{
			BillingHandler = new Handler();
			OnConnected();
		}

		class Handler : IInAppBillingHandler
		{
			public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
			{
				// Every query answers an empty list whatever SKUs are asked, so no product is ever
				// found, unlike a store that returns the products it sells.
				return Task.FromResult<IList<Product>>(new List<Product>());
			}

			public bool BuyProduct(Product product)
			{
				Console.WriteLine("billing buy " + product.Title + ": not available");
				return false;
			}
		}
	}

	public class Resource
	{
		public class String
		{
			public static int library_name;
		}
	}
}
