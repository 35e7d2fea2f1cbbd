namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class CashChargeReq
	{
		public int tiIndex;
		public int Type;
		public int IsFree; // 1 for an ad-funded charge
	}
}
