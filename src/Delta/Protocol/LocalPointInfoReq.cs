namespace Delta.Protocol
{
	/// <summary>
	/// 한 지역(LocalPoint)의 시즌 포인트별 최대어 기록.
	/// </summary>
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class LocalPointInfoReq
	{
		public int Season;
		public int LocalPoint;
	}
}
