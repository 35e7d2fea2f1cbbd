namespace Table
{
	/// <summary>
	/// 보석으로 사는 골드 충전 상품.
	/// </summary>
	public class delta_T_GoldCharge : DeltaTable<delta_T_GoldCharge.Data>
	{
		public class Data
		{
			public uint Idx;
			public int ChargeValue;
			public int PriceCash;
			public int AddBonusRate;	// 만분율
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
