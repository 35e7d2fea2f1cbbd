using Newtonsoft.Json;

namespace Delta.Protocol
{
	/// <summary>
	/// Result of a draw, with the balances after it. Free-draw times are unix seconds, UTC, and null
	/// when unchanged.
	/// </summary>
	public class GachaUseRes
	{
		/// <summary>
		/// One drawn item as the result popup shows it.
		/// </summary>
		public class GetItemDisplayInfo
		{
			public long UID;
			public int tiItem;
			public int Count;
		}

		public ItemBriefInfo[] ItemList;
		public RewardInfo[] RewardList; // gold, keys and other rewards that are not items
		public int Cash;
		public int Gold;
		public int EcoPoint;
		public int GoldKey;
		public int? NormalFreeOpenNextUnixTime;
		public int? SpecialFreeOpenNextUnixTime;

		/// <summary>
		/// The drawn items in draw order; empty when there are none.
		/// </summary>
		[JsonIgnore]
		public GetItemDisplayInfo[] GetItemForDisplay
		{
			get
			{
				if (ItemList == null)
				{
					return new GetItemDisplayInfo[0];
				}

				GetItemDisplayInfo[] infos = new GetItemDisplayInfo[ItemList.Length];
				for (int i = 0; i < ItemList.Length; ++i)
				{
					infos[i] = new GetItemDisplayInfo
					{
						UID = ItemList[i].UID,
						tiItem = ItemList[i].tiItem,
						Count = ItemList[i].Count,
					};
				}
				return infos;
			}
		}
	}
}
