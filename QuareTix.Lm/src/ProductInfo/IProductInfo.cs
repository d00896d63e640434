/*
 * Declares read-only properties for product name, product version and a trial flag.
 */
namespace ProductInfo
{
	internal interface IProductInfo
	{
		string ProductName { get; }

		bool IsTrial { get; }

		string ProductVersion { get; }
	}
}
