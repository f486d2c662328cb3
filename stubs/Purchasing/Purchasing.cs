// Stand-in for Unity's purchasing API (UnityEngine.Purchasing): the store controller and its products.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }
	}

	public class ProductCollection
	{
		// No store is reachable here, so it knows no product.
		public Product WithID(string id) { return null; }
	}

	public class Product
	{
		public ProductMetadata metadata;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}
}
