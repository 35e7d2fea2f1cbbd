namespace Delta
{
	/// <summary>
	/// Return codes the client compares. Any other code is a language-table id for the error text.
	/// </summary>
	public static class ServerReturnCode
	{
		public const int Success = 200;
		public const int AccountNotFound = 501;
		public const int SetGoogleUserIdProhibited = 560;
		public const int PatchRequired = 702;
		public const int DuplicationRequest = 914;
	}
}
