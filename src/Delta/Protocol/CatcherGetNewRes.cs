/*
 * Reply carrying a CatcherInfo, the Cash total and AdTodayRewardCount.
 */
namespace Delta.Protocol
{
	public class CatcherGetNewRes
	{
		public CatcherInfo Catcher;
		public int Cash;
		public int AdTodayRewardCount;
	}
}
