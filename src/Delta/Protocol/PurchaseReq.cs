namespace Delta.Protocol
{
	/// <summary>
	/// Asks the server to verify a store purchase and give what was bought.
	/// </summary>
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class PurchaseReq
	{
		public enum ePurchaseType
		{
			CashCarge = 1,
			PackageBuy = 2,
		}

		public int Type; // ePurchaseType
		public int tableIndex; // cash charge or package table index
		public PurchaseInfo Purchase;
	}
}
