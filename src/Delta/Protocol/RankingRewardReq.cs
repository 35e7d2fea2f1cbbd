namespace Delta.Protocol
{
	/// <summary>
	/// 지난 시즌 랭킹 보상. IsReceive 가 false 면 받을 보상이 있는지만 묻습니다.
	/// </summary>
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class RankingRewardReq
	{
		public bool IsReceive;
	}
}
