namespace Table
{
	/// <summary>
	/// 낚시 포인트. Type 2 는 대회 포인트입니다.
	/// </summary>
	public class delta_T_Stage : DeltaTable<delta_T_Stage.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint NameStringID;
			public int Type;
			public uint unlockLevel;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
