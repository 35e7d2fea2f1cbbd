namespace Delta.Protocol
{
	/// <summary>
	/// Opens a cash gathering point (Cash_1 for 2 gems or a watched ad, Cash_2 for 5 gems once Cash_1 is open).
	/// </summary>
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class CatcherGetNewReq
	{
		public int Type; // CatcherInfo.eType
		public bool IsFree; // paid by a watched Cacher_Open ad
	}
}
