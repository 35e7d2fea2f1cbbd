using System;
using System.Collections;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 가챠 머신 팝업: 일반 1회, 스페셜 1회 (무료 시간이면 무료, 아니면 황금 열쇠, 없으면 보석)와 5회 (보석), 광고 보고 1회. 뽑으면 결과 팝업을 엽니다.
/// </summary>
public class UI_GachaPopup : MonoBehaviour
{
	// 스페셜 무료 뽑기가 열리는 시간 (유닉스 초)과 황금 열쇠 수. 정보를 받기 전에는 무료가 아닌 것으로 봅니다.
	int freeSpecialTime = int.MaxValue;
	int goldKey;

	IEnumerator Start()
	{
		ServerRequest<GachaInfoReq, GachaInfoRes> protocol = new ServerRequest<GachaInfoReq, GachaInfoRes>();
		yield return protocol.Send();
		if (protocol.IsSuccess())
		{
			OnGachaKeyInfo(protocol.res.GoldKey, null, protocol.res.FreeSpecialNormalOpenUTime);
		}
	}

	// 뽑기 응답과 결과 팝업의 다시 뽑기에서 열쇠 수와 무료 시간을 갱신합니다 (null 이면 그대로).
	void OnGachaKeyInfo(int key, int? freeNormalTime, int? freeSpecialTimeNext)
	{
		goldKey = key;
		if (freeSpecialTimeNext.HasValue)
		{
			freeSpecialTime = freeSpecialTimeNext.Value;
		}
	}

	public void OnNormalOnce()
	{
		Draw(GachaUseReq.eMachine.Normal, GachaUseReq.eButton.OneTime);
	}

	public void OnSpecialOnce()
	{
		Draw(GachaUseReq.eMachine.Special, GachaUseReq.eButton.OneTime);
	}

	public void OnSpecialFiveTimes()
	{
		Draw(GachaUseReq.eMachine.Special, GachaUseReq.eButton.FiveTimes);
	}

	public void OnAdFree()
	{
		AdsManager.kInstance.Show(GetAdUserTagReq.eType.TreasureBoxOpen, (isCompletedView) =>
		{
			if (isCompletedView)
			{
				Draw(GachaUseReq.eMachine.AdFree, GachaUseReq.eButton.OneTime);
			}
		});
	}

	void Draw(GachaUseReq.eMachine machine, GachaUseReq.eButton button)
	{
		int priceType = 1;
		bool once = GachaUseReq.eButton.OneTime == button;
		// 스페셜 1회는 무료 시간이 지났으면 무료 (1), 아니면 황금 열쇠 (2), 없으면 보석 (4)
		if (GachaUseReq.eMachine.Special == machine && !(once && TimeUtility.FromUnixTimeToDateTime(freeSpecialTime) <= DateTime.UtcNow))
		{
			Table.delta_T_Level.Data levelData = kSingletonPersistent<TableManager>.Instance.level.GetData((uint)Global.account.userInfo.Level);
			if (once && null != levelData && goldKey >= levelData.OneCashTreasureNeedKey)
			{
				priceType = 2;
			}
			// 결과 팝업의 OnAddBuy 처럼: 보석이 모자라면 충전 안내
			else if (null != levelData && Global.account.userInfo.Cash < (once ? levelData.OneCashTreasureNeedGem : levelData.FiveCashTreasureNeedGem))
			{
				UI_PopupManager.sCreateChargeCashContinue();
				return;
			}
			else
			{
				priceType = 4;
			}
		}

		Util_Protocol.ProtocolBaseGet<Protocol_GACHA_Use, GachaUseReq, GachaUseRes>.Send(
			new GachaUseReq { Machine = (int)machine, Button = (int)button, PriceType = priceType },
			(protocol, success) =>
			{
				if (success)
				{
					Protocol_GACHA_Use gachaUse = protocol as Protocol_GACHA_Use;
					OnGachaKeyInfo(gachaUse.goldKey, gachaUse.ResData.NormalFreeOpenNextUnixTime, gachaUse.ResData.SpecialFreeOpenNextUnixTime);
					UI_GachaResultPopup popup = UI_PopupManager.sOpen("UI/UI_GachaResultPopup").GetComponent<UI_GachaResultPopup>();
					popup.SetGachaType((int)machine, (int)button);
					popup.SetItems(gachaUse.ResData.GetItemForDisplay, gachaUse.getNotItemInfos);
					popup.SetButton(gachaUse.goldKey);
					popup.receiveDelegate = OnGachaKeyInfo;
				}
			});
	}
}
