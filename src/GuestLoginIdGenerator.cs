using System;

/// <summary>
/// 리뷰 (게스트) 로그인 아이디: 만든 시각 (밀리초) 뒤에 난수 세 자리를 붙인 0 이 아닌 수.
/// </summary>
public static class GuestLoginIdGenerator
{
	static readonly Random random = new Random();

	public static long Generate()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000 + random.Next(1000);
	}
}
