using System;
using System.Collections;
using System.Collections.Generic;
using Delta.Protocol;

/// <summary>
/// 다른 유저의 간략 정보(UserInfoBrief)를 유저 아이디별로 받아 둡니다.
/// 받으면 EventMan 의 문자열 이벤트로 그 유저 아이디를 알립니다.
/// </summary>
public class UserDataManager : kSingletonPersistent<UserDataManager>
{
	readonly Dictionary<string, RequestData<string, UserInfoBrief>> requests = new Dictionary<string, RequestData<string, UserInfoBrief>>();

	/// <summary>
	/// 받아 둔 정보가 있으면 바로 onRecv 를 부르고, 받는 중이면 함께 기다립니다.
	/// forceUpdate 거나 지난번에 실패했으면 다시 요청합니다.
	/// </summary>
	public RequestData<string, UserInfoBrief> Request(string uid, Action<RequestData<string, UserInfoBrief>> onRecv, bool forceUpdate)
	{
		if (string.IsNullOrEmpty(uid)) return null;

		RequestData<string, UserInfoBrief> data;
		if (forceUpdate || !requests.TryGetValue(uid, out data) || (data.IsRecved() && !data.IsRequestSucceed()))
		{
			data = new RequestData<string, UserInfoBrief>(uid);
			requests[uid] = data;
			StartCoroutine(Send(data));
		}

		if (data.IsRecved())
		{
			if (null != onRecv) onRecv(data);
		}
		else
		{
			data.onRecv += onRecv;
		}
		return data;
	}

	IEnumerator Send(RequestData<string, UserInfoBrief> data)
	{
		ServerRequest<GetUserInfoBriefReq, GetUserInfoBriefRes> protocol = new ServerRequest<GetUserInfoBriefReq, GetUserInfoBriefRes> { openErrorMsgBoxWhenReqFailed = false, showLoadingCircle = false };
		protocol.req.UID = data.key;
		yield return protocol.Send();

		bool succeed = protocol.IsSuccess() && null != protocol.res.Info;
		data.SetResult(succeed, protocol.res.Info);
		if (succeed)
		{
			EventMan.sSendEvent(data.key);
		}
	}
}
