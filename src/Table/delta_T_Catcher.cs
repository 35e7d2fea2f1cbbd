/*
 * Catcher table rows, each looked up by its Idx through KeyOf.
 */
namespace Table
{
	/// <summary>
	/// 채집 포인트.
	/// </summary>
	public class delta_T_Catcher : DeltaTable<delta_T_Catcher.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint NameStringID;
			public int GatherTime;	// 초
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
