namespace Table
{
	/// <summary>
	/// 계정 레벨.
	/// </summary>
	public class delta_T_Level : DeltaTable<delta_T_Level.Data>
	{
		public class Data
		{
			public int sLevel;
			public int MaxCatcherCount;	// 이 레벨에서 열리는 일반 채집 포인트 수
			public int OneCashTreasureNeedGem;
			public int OneCashTreasureNeedKey;
			public int FiveCashTreasureNeedGem;
		}

		protected override uint KeyOf(Data row) { return (uint)row.sLevel; }
	}
}
