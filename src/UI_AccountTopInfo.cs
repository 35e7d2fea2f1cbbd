/*
 * Only the most recently awoken instance is reachable through current, so the static sUpdate calls
 * do nothing while no bar exists. Labels take their values from Global.account.userInfo: instantly
 * in Start, and later animated by Roll when asked.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 화면 위쪽 계정 정보: 보석, 골드, 에코 포인트, 스태미나와 다음 충전까지 남은 시간.
/// sUpdateMoveTo* 는 떠 있는 정보창의 숫자를 계정의 새 값으로 옮깁니다 (move 면 moveTime 동안 굴려서).
/// </summary>
public class UI_AccountTopInfo : MonoBehaviour
{
	static UI_AccountTopInfo current;

	public UILabel cashLabel;
	public UILabel goldLabel;
	public UILabel ecoPointLabel;
	public UILabel staminaLabel;
	public UILabel staminaRechargeLabel;
	public float moveTime = 0.5f;

	void Awake()
	{
		current = this;
	}

	void OnDestroy()
	{
		// Clears current only if no newer instance has replaced it.
		if (current == this)
		{
			current = null;
		}
	}

	void Start()
	{
		Delta.Protocol.UserInfo user = Global.account.userInfo;
		MoveTo(cashLabel, user.Cash, false);
		MoveTo(goldLabel, user.Gold, false);
		MoveTo(ecoPointLabel, user.EcoPoint, false);
		MoveTo(staminaLabel, user.Stamina, false);
	}

	void Update()
	{
		// 충전 시간이 0 이거나 지났으면 (가득 참) 비웁니다.
		long chargeTime = Global.account.userInfo.StaminaChargeUTime;
		// When 61.2 seconds remain, Math.Ceiling below passes 62 to TimeToString2Times; a past
		// charge time gives a negative remain and an empty label.
		double remain = (0 < chargeTime) ? (TimeUtility.FromUnixTimeToDateTime(chargeTime) - DateTime.UtcNow).TotalSeconds : 0;
		Util_NGUI.Label_SetText(staminaRechargeLabel, (0 < remain) ? GlobalFunction.TimeToString2Times((uint)Math.Ceiling(remain)) : string.Empty);
	}

	public static void sUpdateMoveToCash(bool move)
	{
		if (null != current) current.MoveTo(current.cashLabel, Global.account.userInfo.Cash, move);
	}

	public static void sUpdateMoveToGold(bool move)
	{
		if (null != current) current.MoveTo(current.goldLabel, Global.account.userInfo.Gold, move);
	}

	public static void sUpdateMoveToEcoPoint(bool move)
	{
		if (null != current) current.MoveTo(current.ecoPointLabel, Global.account.userInfo.EcoPoint, move);
	}

	public static void sUpdateStaminaAndRecharge(bool move)
	{
		if (null != current)
		{
			current.MoveTo(current.staminaLabel, Global.account.userInfo.Stamina, move);
			// Calls Update directly so the recharge countdown refreshes in the same frame.
			current.Update();
		}
	}

	/// <summary>
	/// 충전 상점을 패키지 탭으로 엽니다.
	/// </summary>
	public void OpenChargeShopPopupToPackage()
	{
		GameObject shop = UI_PopupManager.sOpen("UI/UI_ChargeShopPopup");
		if (null != shop)
		{
			shop.GetComponent<UI_ChargeShopPopup>().SetActiveTap(UI_ChargeShopPopup.eChargeShopList.Package);
		}
	}

	void MoveTo(UILabel label, int value, bool move)
	{
		if (null == label) return;

		// Animates only on an active object, because Unity cannot start a coroutine on an inactive
		// one; otherwise the value is set at once.
		if (move && gameObject.activeInHierarchy)
		{
			StartCoroutine(Roll(label, value));
		}
		else
		{
			label.text = value.ToString();
		}
	}

	IEnumerator Roll(UILabel label, int to)
	{
		int from;
		// Starts from whatever the label shows; text that does not parse starts from 0.
		int.TryParse(label.text, out from);
		for (float time = 0f; time < moveTime; time += Time.deltaTime)
		{
			// Linear over moveTime: from 100 to 200 with moveTime 0.5, the label shows 150 after
			// 0.25 seconds, and the line after the loop sets the exact value.
			label.text = Mathf.RoundToInt(Mathf.Lerp(from, to, time / moveTime)).ToString();
			yield return null;
		}
		label.text = to.ToString();
	}
}
