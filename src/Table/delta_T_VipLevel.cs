namespace Table
{
	/// <summary>
	/// VIP 레벨. 1 부터 빈 곳 없이 이어집니다 (행 수가 최고 레벨).
	/// </summary>
	public class delta_T_VipLevel : DeltaTable<delta_T_VipLevel.Data>
	{
		public class Data
		{
			public uint Idx;	// VIP 레벨
			public int VipExp;	// 이 레벨이 되는 누적 경험치
			public int GoldCharBonusAdd;	// 만분율
			public int EcoCharBonusAdd;	// 만분율
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
