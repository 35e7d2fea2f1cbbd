namespace Delta
{
	/// <summary>
	/// Return codes the client compares. Any other code is a language-table id for the error text.
	/// </summary>
	public static class ServerReturnCode
	{
		public const int Success = 200;
		public const int SetGoogleUserIdProhibited = 560;
	}
}
