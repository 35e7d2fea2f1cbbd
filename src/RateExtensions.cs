/// <summary>
/// 만분율(per ten thousand) 값과 비율 변환. 500 -> 0.05 -> 5(%).
/// </summary>
public static class RateExtensions
{
	public static float Per10ThousandToRate(this int value) { return value / 10000f; }

	public static float RateToPercent(this float rate)
	{
		return (float)System.Math.Round(rate * 100f, 2);
	}
}
