/*
 * Shop table rows keyed by Idx: an item, its count and a gem price.
 */
namespace Table
{
	/// <summary>
	/// 일반 상점 상품.
	/// </summary>
	public class delta_T_Shop : DeltaTable<delta_T_Shop.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint ItemIdx;
			public int ItemCount;
			public int PriceGem;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
