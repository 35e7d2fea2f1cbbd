using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Delta;

/// <summary>
/// 서버 요청 하나. Send 는 req 를 JSON 으로 그 메시지의 서버([ServerType])에 POST 하고
/// ({서버 주소}{메시지 이름}; 게임 서버면 헤더 X-Uid, X-LoginKey 로 누구인지 알립니다), 답 {"ReturnCode": 코드, "Res": {...}} 를 읽습니다.
/// res 는 실패해도 null 이 아닙니다 (실패면 new TRes()).
/// </summary>
public class ServerRequest<TReq, TRes> where TReq : new() where TRes : new()
{
	// 서버에 닿지 못했거나 답을 읽을 수 없을 때의 코드: 언어 표의 785 (서버 연결 불가).
	public const int NoReply = 785;
	const uint ErrorTitleId = 10016;

	public TReq req = new TReq();
	public TRes res = new TRes();
	// 둘 다 기본으로 켜져 있고, 호출하는 쪽이 필요 없을 때 끕니다.
	public bool openErrorMsgBoxWhenReqFailed = true;
	public bool showLoadingCircle = true;

	int returnCode = NoReply;

	public bool IsSuccess()
	{
		return returnCode == ServerReturnCode.Success;
	}

	public int GetReturnCode()
	{
		return returnCode;
	}

	public void ShowErrorMsgBox()
	{
		UI_PopupManager.sOpenMessagePopup(ErrorTitleId, (uint)returnCode);
	}

	public IEnumerator Send()
	{
		returnCode = NoReply;
		res = new TRes();
		if (showLoadingCircle) UI_PopupManager.sStartLoadingCircle();

		ServerTypeAttribute attribute = typeof(TReq).GetCustomAttribute<ServerTypeAttribute>();
		ServerTypeAttribute.Type serverType = attribute != null ? attribute.type : ServerTypeAttribute.Type.Game;
		string serverUrl = NetworkManager.GetServerUrl(serverType);
		if (string.IsNullOrEmpty(serverUrl))
		{
			Debug.LogError(string.Format("[ServerRequest] {0}: no {1} server address", typeof(TReq).Name, serverType));
		}
		else
		{
			byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req));
			using (var web = new UnityWebRequest(serverUrl + typeof(TReq).Name, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body) { contentType = "application/json" }))
			{
				if (serverType == ServerTypeAttribute.Type.Game)
				{
					web.SetRequestHeader("X-Uid", (Global.account.userInfo != null ? Global.account.userInfo.UID : null) ?? string.Empty);
					web.SetRequestHeader("X-LoginKey", Global.loginKey ?? string.Empty);
				}
				web.SendWebRequest();
				while (!web.isDone)
				{
					yield return null;
				}
				Read(web);
			}
		}

		if (showLoadingCircle) UI_PopupManager.sStopLoadingCircle();
		if (!IsSuccess())
		{
			Debug.LogWarning(string.Format("[ServerRequest] {0} failed ({1})", typeof(TReq).Name, returnCode));
			if (openErrorMsgBoxWhenReqFailed) ShowErrorMsgBox();
		}
	}

	void Read(UnityWebRequest web)
	{
		if (web.result != UnityWebRequest.Result.Success || web.responseCode != 200)
		{
			Debug.LogWarning(string.Format("[ServerRequest] {0}: {1}", typeof(TReq).Name, web.error ?? web.responseCode.ToString()));
			return;
		}
		try
		{
			JObject reply = JObject.Parse(web.downloadHandler.text);
			int code = (int?)reply["ReturnCode"] ?? NoReply;
			JObject body = reply["Res"] as JObject;
			if (code == ServerReturnCode.Success && body != null) res = body.ToObject<TRes>();
			returnCode = code;
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("[ServerRequest] {0}: unreadable reply ({1})", typeof(TReq).Name, e.Message));
			res = new TRes();
		}
	}
}
