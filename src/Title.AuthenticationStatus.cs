public partial class Title
{
	/// <summary>
	/// 로그인 순서의 진행 상태.
	/// </summary>
	public enum AuthenticationStatus
	{
		None,
		Authenticating,
		Authenticated,
		Failed
	}
}
