/*
 * Key prefixes of the refresh-time records (refreshTimeConfig): a shop's key is SHOP plus its ID,
 * the key DataSender.QueryShop checks.
 */
namespace CYMEZO.Models
{
	public static class RefreshType
	{
		public const string SHOP = "shop";
	}
}
