namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class GetAdUserTagReq
	{
		/// <summary>
		/// What a rewarded ad pays for.
		/// </summary>
		public enum eType
		{
			CashCharge = 1,
			GoldCharge = 2,
			StaminaCharge = 3,
			EcoCharge = 4,
			TreasureBoxOpen = 5,
			Cacher_Open = 6,
			LandingRetry = 7,
		}

		public int Type; // eType
	}
}
