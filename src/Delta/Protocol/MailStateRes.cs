namespace Delta.Protocol
{
	public class MailStateRes
	{
		public int MailUpdateTime; // 마지막 우편 갱신 시간
	}
}
