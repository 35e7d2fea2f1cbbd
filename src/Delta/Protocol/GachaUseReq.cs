namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class GachaUseReq
	{
		public enum eMachine
		{
			Normal = 1,
			Special = 2, // gold key or gems; the only machine that can draw again from the result
			AdFree = 3,
		}

		public enum eButton
		{
			OneTime = 1,
			FiveTimes = 2,
		}

		public int Machine; // eMachine
		public int Button; // eButton
		public int PriceType; // 1 free (Normal, AdFree and Special's free draw), 2 gold key, 4 gems
	}
}
