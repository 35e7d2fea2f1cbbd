/*
 * Item table rows keyed by Idx, with a name string id, a grade and an icon.
 */
namespace Table
{
	/// <summary>
	/// 아이템.
	/// </summary>
	public class delta_T_Item : DeltaTable<delta_T_Item.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint NameStringID;
			public int Grade;
			public string IconImageName;	// Resources 경로
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
