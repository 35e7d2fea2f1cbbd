using System;

/// <summary>
/// 키(유저 아이디 등)로 서버에 요청한 정보 하나와 그 상태. 답이 오면 기다리던 onRecv 를 한 번씩 부릅니다.
/// </summary>
public class RequestData<TKey, TInfo>
{
	public readonly TKey key;
	public Action<RequestData<TKey, TInfo>> onRecv;

	TInfo info;
	bool recved;
	bool succeed;

	public RequestData(TKey key)
	{
		this.key = key;
	}

	public bool IsRecved()
	{
		return recved;
	}

	public bool IsRequestSucceed()
	{
		return recved && succeed;
	}

	public TInfo GetInfo()
	{
		return info;
	}

	public void SetResult(bool succeed, TInfo info)
	{
		this.recved = true;
		this.succeed = succeed;
		this.info = info;

		Action<RequestData<TKey, TInfo>> callback = onRecv;
		onRecv = null;
		if (null != callback) callback(this);
	}
}
