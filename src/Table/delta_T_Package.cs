namespace Table
{
	/// <summary>
	/// 패키지 상품. MaintainPeriod 가 0 보다 크면 기간제(30일) 상품입니다.
	/// </summary>
	public class delta_T_Package : DeltaTable<delta_T_Package.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint PackageNameID;
			public int View;	// 상점 표시 순서
			public int ProductType;	// 2 는 영구 소유
			public int MaintainPeriod;	// 일
			public int BuyCount;	// 1 은 한 번만 구매 가능
			public int AndroidOn;
			public int IOSOn;
			public string AndroidSku;
			public string IOSSku;
			public float Price;	// 스토어 가격 (USD)
			public string MainPrefabFileName;	// UI/ 아래 프리팹
			public int PromotionIdx;	// 0 은 프로모션 없음
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
