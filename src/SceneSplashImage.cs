/// <summary>
/// 스플래시 이미지 씬 (게임의 첫 씬). SplashImage 가 이미지를 보인 뒤 타이틀로 넘어갑니다.
/// </summary>
public class SceneSplashImage
{
	public const string SceneName = "SplashImage";

	public string name
	{
		get { return SceneName; }
	}
}
