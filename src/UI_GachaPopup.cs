using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 가챠 머신 팝업: 일반 1회, 스페셜 1회와 5회 (보석), 광고 보고 1회. 뽑으면 결과 팝업을 엽니다.
/// </summary>
public class UI_GachaPopup : MonoBehaviour
{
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
		if (GachaUseReq.eMachine.Special == machine)
		{
			// 결과 팝업의 OnAddBuy 처럼: 보석이 모자라면 충전 안내
			Table.delta_T_Level.Data levelData = kSingletonPersistent<TableManager>.Instance.level.GetData((uint)Global.account.userInfo.Level);
			if (null != levelData && Global.account.userInfo.Cash < (GachaUseReq.eButton.OneTime == button ? levelData.OneCashTreasureNeedGem : levelData.FiveCashTreasureNeedGem))
			{
				UI_PopupManager.sCreateChargeCashContinue();
				return;
			}
			priceType = 4;
		}

		Util_Protocol.ProtocolBaseGet<Protocol_GACHA_Use, GachaUseReq, GachaUseRes>.Send(
			new GachaUseReq { Machine = (int)machine, Button = (int)button, PriceType = priceType },
			(protocol, success) =>
			{
				if (success)
				{
					Protocol_GACHA_Use gachaUse = protocol as Protocol_GACHA_Use;
					UI_GachaResultPopup popup = UI_PopupManager.sOpen("UI/UI_GachaResultPopup").GetComponent<UI_GachaResultPopup>();
					popup.SetGachaType((int)machine, (int)button);
					popup.SetItems(gachaUse.ResData.GetItemForDisplay, gachaUse.getNotItemInfos);
					popup.SetButton(gachaUse.goldKey);
				}
			});
	}
}
