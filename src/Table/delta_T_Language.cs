namespace Table
{
	/// <summary>
	/// 언어 문자열. 인자를 받는 문자열은 {0} 자리를 가집니다.
	/// </summary>
	public class delta_T_Language : DeltaTable<delta_T_Language.Data>
	{
		public class Data
		{
			public uint Idx;
			public string Text;
		}

		protected override uint KeyOf(Data row) { return row.Idx; }
	}
}
