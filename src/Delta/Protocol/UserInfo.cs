namespace Delta.Protocol
{
	public class UserInfo
	{
		public string UID;
		public int Level;
		public int VipLevel;
		public int VipExp;
		public int SeasonNum;
		public int Cash;
		public int Gold;
		public int EcoPoint;
		public int Stamina;
		public long StaminaChargeUTime; // next stamina recovery, unix seconds, UTC; 0 when full

		/// <summary>
		/// Level label sent with analytics events, e.g. "Lv_12".
		/// </summary>
		public string GetUserLevelStringForMetric()
		{
			return string.Format("Lv_{0}", Level);
		}
	}
}
