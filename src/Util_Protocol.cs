using System.Collections;
using Delta;
using Delta.Protocol;

public static class Util_Protocol
{
	// 광고로 받은 충전의 답에만 있는 다음 광고 시간과 오늘 횟수.
	public static void UpdateAds(GetAdUserTagReq.eType type, long? openTime, int? todayCount)
	{
		if (openTime.HasValue && openTime.Value != 0) kSingletonPersistent<AdsManager>.Instance.UpdatePlayableTime(type, TimeUtility.FromUnixTimeToDateTime(openTime.Value));
		if (todayCount.HasValue) kSingletonPersistent<AdsManager>.Instance.UpdatePlayableCount(type, todayCount.Value);
	}

	/// <summary>
	/// 예전 방식의 프로토콜 (Protocol_*): Send 가 ServerRequest 로 보내고 프로토콜을 바로 돌려줍니다.
	/// 답이 오면 성공일 때 Apply 가 답을 Global 에 반영하고, bDone 을 세운 뒤 콜백합니다.
	/// EventMan 인자로 넘길 수 있도록 UnityEngine.Object 입니다. 실패해도 에러 창은 열지 않습니다.
	/// </summary>
	public class ProtocolBaseGet<TProtocol, TReq, TRes> : UnityEngine.Object
		where TProtocol : ProtocolBaseGet<TProtocol, TReq, TRes>, new()
		where TReq : new()
		where TRes : new()
	{
		public delegate void OnReciveDelegate(object protocol, bool success);

		public TReq ReqData;
		public TRes ResData = new TRes();
		public bool bDone;
		public int returnCode;

		public static TProtocol Send(TReq req, OnReciveDelegate onRecive)
		{
			TProtocol protocol = new TProtocol();
			protocol.ReqData = req;
			kSingletonPersistent<InstantCoroutine>.Instance.StartCoroutine(protocol.cSend(onRecive));
			return protocol;
		}

		public bool IsSucceed()
		{
			return bDone && returnCode == ServerReturnCode.Success;
		}

		// 한 프레임 기다립니다 (while (!bDone) yield return Wait();).
		public IEnumerator Wait()
		{
			yield return null;
		}

		public IEnumerator WaitForPacket()
		{
			while (!bDone)
			{
				yield return null;
			}
		}

		protected virtual void Apply()
		{
		}

		IEnumerator cSend(OnReciveDelegate onRecive)
		{
			var request = new ServerRequest<TReq, TRes>() { openErrorMsgBoxWhenReqFailed = false };
			request.req = ReqData;
			yield return request.Send();

			returnCode = request.GetReturnCode();
			ResData = request.res;
			if (request.IsSuccess()) Apply();
			bDone = true;
			if (onRecive != null) onRecive(this, request.IsSuccess());
		}
	}
}
