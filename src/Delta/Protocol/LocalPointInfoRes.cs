namespace Delta.Protocol
{
	public class LocalPointInfoRes
	{
		// 기록이 있는 포인트만 옵니다.
		public UI_LocalPointManager.PointInfo[] Points;
	}
}
