namespace Table
{
	/// <summary>
	/// 사운드. FileName 은 Resources/Sound/ 아래 파일 이름입니다.
	/// </summary>
	public class delta_T_Sound : DeltaTable<delta_T_Sound.Data>
	{
		public class Data
		{
			public uint Idx;
			public string FileName;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
