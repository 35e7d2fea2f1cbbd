namespace Delta.Protocol
{
	public class ItemInfoRes
	{
		public ItemBriefInfo[] ItemList;
	}
}
