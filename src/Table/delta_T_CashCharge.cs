namespace Table
{
	/// <summary>
	/// 유료 재화(보석) 충전 상품. ShowChargeShop 이 0 이면 상점에 나오지 않습니다.
	/// </summary>
	public class delta_T_CashCharge : DeltaTable<delta_T_CashCharge.Data>
	{
		public class Data
		{
			public uint Idx;
			public string AndroidSku;
			public string IOSSku;
			public float Price;	// 스토어 가격 (USD)
			public int ChargeValue;
			public int VipExp;	// 구매 시 얻는 VIP 경험치
			public int ShowChargeShop;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
