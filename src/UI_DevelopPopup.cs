/*
 * Lets a tester edit the login server address and client version before connecting. SetVersionInfo
 * fills both inputs, and OnClickConnect writes the edits back before calling the stored callback.
 */
using System;
using Delta.Protocol;
using UnityEngine;

/// <summary>
/// 개발 빌드의 접속 팝업: 로그인 서버 주소와 클라이언트 버전 (VC) 을 고친 뒤 접속 버튼으로 알립니다.
/// </summary>
public class UI_DevelopPopup : MonoBehaviour
{
	const string PrefabPath = "UI/UI_DevelopPopup";

	public UIInput serverUrlInput;
	public UIInput versionInput;

	VerInfo versionInfo = new VerInfo();
	Action onConnect;

	public static UI_DevelopPopup CreatePopup(UIRoot root)
	{
		return ResourcesManager.InstantiateFromResources<UI_DevelopPopup>(PrefabPath, root, false);
	}

	public void SetVersionInfo(VerInfo info)
	{
		versionInfo = info;
		versionInput.value = info.VC.ToString();
		serverUrlInput.value = NetworkManager.GetServerUrl(ServerTypeAttribute.Type.Login);
	}

	public VerInfo GetVersionInfo()
	{
		return versionInfo;
	}

	public void SetOnConnectButton(Action onConnect)
	{
		this.onConnect = onConnect;
	}

	// 접속 버튼
	public void OnClickConnect()
	{
		int vc;
		// Text that is not an integer, such as "1.2", leaves VC at its previous value.
		if (int.TryParse(versionInput.value, out vc))
		{
			versionInfo.VC = vc;
		}

		// The address is saved before onConnect runs, so the callback connects to the edited
		// server.
		NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, serverUrlInput.value);
		onConnect.InvokeWithNullCheck();
	}
}
