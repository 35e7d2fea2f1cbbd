namespace Delta.Protocol
{
	public class GetAdUserTagRes
	{
		public string userTag; // passed to the ad as gamerSid
	}
}
