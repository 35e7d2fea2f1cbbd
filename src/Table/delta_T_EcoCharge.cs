namespace Table
{
	/// <summary>
	/// 보석으로 사는 에코칩 충전 상품.
	/// </summary>
	public class delta_T_EcoCharge : DeltaTable<delta_T_EcoCharge.Data>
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
