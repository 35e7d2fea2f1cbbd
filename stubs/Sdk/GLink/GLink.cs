// Stand-in for the Naver Cafe community widget SDK (GLink): it logs the widget position and counts
// the times the cafe home was opened; no community screen is shown.
using UnityEngine;

public class GLink
{
	static readonly GLink instance = new GLink();
	public static GLink sharedInstance() { return instance; }

	public int homeCount { get; private set; }

	public void setWidgetStartPosition(bool isLeft, int heightPercentage)
	{
		Debug.Log("[GLink] setWidgetStartPosition " + isLeft + " " + heightPercentage);
	}

	public void executeHome()
	{
		++homeCount;
		Debug.Log("[GLink] executeHome");
	}
}
