namespace Delta.Protocol
{
	/// <summary>
	/// A store purchase, as the store reports it, for the server to verify.
	/// </summary>
	public class PurchaseInfo
	{
		public string ProductId;
		public string TransactionId;
		public string Receipt;
	}
}
