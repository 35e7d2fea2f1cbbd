/*
 * Game-server purchase of Count of item tiItem from a shop slot.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class ItemBuyReq
	{
		public int tiItem;
		public int Count;
		public int ShopType; // eShopType
		public int ShopSlot;
	}
}
