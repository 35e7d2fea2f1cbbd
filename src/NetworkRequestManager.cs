/// <summary>
/// 타이틀이 DontDestroyOnLoad 로 만드는 네트워크 매니저 오브젝트 (NetworkManager.single).
/// </summary>
public class NetworkRequestManager : NetworkManager
{
}
