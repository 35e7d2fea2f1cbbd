namespace Table
{
	/// <summary>
	/// 패키지 프로모션 팝업.
	/// </summary>
	public class delta_T_PackagePromotion : DeltaTable<delta_T_PackagePromotion.Data>
	{
		public class Data
		{
			public uint Idx;
			public uint TitleLangID;
			public string PromotionImage;	// UI/ 아래 프리팹
			public int AndroidProOn;
			public int IOSProOn;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
