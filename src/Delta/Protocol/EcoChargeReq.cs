namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class EcoChargeReq
	{
		public int tiIndex;
		public int IsFree; // 1 for an ad-funded charge
	}
}
