/*
 * Drives one row of the catcher point list. SetItemByCatcherListPopup stores the point type and
 * normal index and clears the row. It then shows one of these states: a running timer, an
 * account-level lock, a premium lock, a price, or an available or unavailable state. While a timer
 * runs, Update recomputes the remaining time and the progress bar every frame. A click either
 * selects an existing point through CatcherDataManager or, for a paid point, opens a popup whose
 * confirmation requests a new catcher and sends Refresh up the hierarchy. The two other setters
 * reuse the row to show an item with count and grade text.
 */
using UnityEngine;
using System.Collections;
using System;
using Delta.Protocol;
using Table;

public class UI_CatcherListItem : MonoBehaviour
{
	public UILabel				itemName;
	public UILabel 				timeText;
	public UILabel 				count;
	public UILabel				grade;
	public UITexture			itemIcon;
	public UISlider 			timeProgressbar;

	public GameObject			lockContainer;
	public UILabel				lockLevel;
	public UILabel				lockDescriptionLabel;

	public GameObject			jewelryContainer;
	public UILabel				jewelryLabel;

	/// <summary>
	/// totalRemaindTime is the full start-to-end span and is the denominator of the progress bar.
	/// </summary>
	private TimeSpan totalRemaindTime;
	private TimeSpan currentRemaindTime;

	private bool isUpdateTime = false;
	/// <summary>
	/// A positive id means the row stands for an existing catcher; 0 means an empty or purchasable
	/// point.
	/// </summary>
	public int currentCatcherId = 0;
	public CatcherInfo.eType catcherType;
	public int normalPointIndex;

	/// <summary>
	/// Epoch base for server times given in seconds; once a timer is set up, this holds the local
	/// end time.
	/// </summary>
	private DateTime		utc_endCatcherTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	void Awake()
	{
		Util_NGUI.SetTexture(itemIcon, "Icon/I_Catcher_1");
		// The button callback is bound by name, so OnSelectCetcherItem must keep its spelling.
		Util_NGUI.EventDelegate_Set(this, GetComponent<UIButton>(), "OnSelectCetcherItem");
	}


	public void SetItemByCatcherPopup(Table.delta_T_Item.Data itemData, int startCount, int endCount, int startGrade, int endGrade)
	{
		if (itemData == null) return;

		// Turning off isUpdateTime stops Update from overwriting the count label with timer text.
		isUpdateTime = false;

		Util_NGUI.Label_SetText(itemName, TableManager.kInstance.GetLanguageString(itemData.NameStringID));
		if ( null != itemIcon ) itemIcon.mainTexture = ResourcesManager.Load(itemData.IconImageName) as Texture;
		UnityHelper.SetActive(timeProgressbar, false);
		UnityHelper.SetActive(grade, true);
		
		string str = string.Empty;
		str = string.Format(TableManager.kInstance.GetLanguageString(27501), startCount, endCount);
		Util_NGUI.Label_SetText(count, str);
		str = string.Format(TableManager.kInstance.GetLanguageString(27502), startGrade, endGrade);
		Util_NGUI.Label_SetText(grade, str);
	}

	public void SetItemByCatcherGet(Table.delta_T_Item.Data itemData, int getCount)
	{
		if (itemData == null) return;
		
		isUpdateTime = false;
		
		Util_NGUI.Label_SetText(itemName, TableManager.kInstance.GetLanguageString(itemData.NameStringID));
		if ( null != itemIcon ) itemIcon.mainTexture = ResourcesManager.Load(itemData.IconImageName) as Texture;
		UnityHelper.SetActive(timeProgressbar, false);
		UnityHelper.SetActive(grade, true);

		string str = string.Empty;
		str = string.Format(TableManager.kInstance.GetLanguageString(27509), getCount);
		Util_NGUI.Label_SetText(count, str);

		str = string.Format(TableManager.kInstance.GetLanguageString(27510), itemData.Grade);
		Util_NGUI.Label_SetText(grade, str);
	}

	
	public void OnSelectCetcherItem()
	{
		if (currentCatcherId > 0)
		{
			CatcherDataManager.kInstance.SelectCatcherPoint(currentCatcherId);
		}
		else
		{
			// 광고 사포 이거나, 로얄 사포인 경우 - 채집 상품 정보 획득 밑 교체
			if (isPremiumLevelLocked(catcherType)) return;
			// Locked points return without feedback; a Normal or VIP point with no catcher has no
			// case below and does nothing.
			if (AccountLevelLocked(catcherType, normalPointIndex)) return;

			switch (catcherType)
			{
			case CatcherInfo.eType.Cash_1:
				// Cash_1 offers an advertisement as well as payment; OnAdvertisement,
				// OnCashConfirm and OnCashCancel are called back by name.
				UI_PopupManager.Advertisement(AdsManager.kInstance.GetPlayable(GetAdUserTagReq.eType.Cacher_Open), TableManager.kInstance.GetLanguageString(27531), TableManager.kInstance.GetLanguageString(27530, 2), this.gameObject, "OnCashConfirm", "OnCashCancel" , "OnAdvertisement");
				break;
			
			case CatcherInfo.eType.Cash_2:
				// Cash_2 opens its popup only once a Cash_1 catcher exists.
				if (!isPreStepLocked)
				{
					UI_PopupManager.sOpen_YesNoMessagePopup(
						TableManager.kInstance.GetLanguageString(27531),
						TableManager.kInstance.GetLanguageString(27530, 5),
						this.gameObject, "OnCashConfirm", "OnCashCancel", false);
				}
				break;
			}
		}
	}

	private void OnCashConfirm()
	{
		UI_PopupManager.sClose();
		StartCoroutine(cSendCatcherGetNew(false));
	}

	private void OnCashCancel()
	{
		UI_PopupManager.sClose();
	}

	private void OnAdvertisement()
	{
		// The catcher is requested as free only when the advertisement is watched to the end.
		AdsManager.kInstance.Show(GetAdUserTagReq.eType.Cacher_Open, (isCompletedView) =>
		{
			if (isCompletedView)
			{
				StartCoroutine(cSendCatcherGetNew(true));
			}
		});
	}

	IEnumerator cSendCatcherGetNew(bool isFree)
	{
		CatcherInfo catcherInfo = CatcherDataManager.kInstance.GetCatcherInfo(catcherType);
		

		// A new catcher is requested only if none exists yet for this type; Refresh is sent upward
		// either way so the list redraws.
		if (catcherInfo == null)
		{
			
			UI_PopupManager.sStartLoadingCircle();
			// Yielding on the manager's coroutine keeps the loading circle up until the request
			// finishes.
			yield return CatcherDataManager.kInstance.StartCoroutine(CatcherDataManager.kInstance.cSendCatcherGetNew(isFree, catcherType));
			UI_PopupManager.sStopLoadingCircle();
		}

		SendMessageUpwards("Refresh");
	}

	private void UpdateRemainTime()
	{
		if (isUpdateTime == true)
		{
			// Once the end time passes, the timer text is cleared, the bar is filled and updates
			// stop.
			if (utc_endCatcherTime < DateTime.Now)
			{
				Util_NGUI.Label_SetText(timeText, string.Empty);
				Util_NGUI.Label_SetText(count, TableManager.kInstance.GetLanguageString(27504));
				if ( null != timeProgressbar ) timeProgressbar.value = 1;
				isUpdateTime = false;
			}
			else
			{
				currentRemaindTime = utc_endCatcherTime - DateTime.Now;
				GlobalFunction.SetLabelToSecondTime_TwoTimes(timeText, (uint)currentRemaindTime.TotalSeconds);		
				
				// Progress is the elapsed share of the span; e.g. a 3600-second span with 900
				// seconds left gives 1 - 900/3600 = 0.75.
				if ( null != timeProgressbar ) timeProgressbar.value = 1 - (float)currentRemaindTime.TotalSeconds / (float)totalRemaindTime.TotalSeconds;
			}
		}
	}

	void Update()
	{
		UpdateRemainTime();
	}

	public void SetItemByCatcherListPopup(CatcherInfo.eType catcherType, CatcherInfo catcherInfo, int normalPointIndex = 0)
	{
		this.catcherType = catcherType;
		this.normalPointIndex = normalPointIndex;

		// Clear hides every optional widget first, so each branch below turns on only what it
		// needs.
		Clear();

		currentCatcherId = 0;
		int catcherIndex = 0;
		int startTime = 0;
		int endTime = 0;
		bool isActive = false;
		bool isExistCatcherInfo = false;
		int levelLimit = GetLimitLevel(catcherType, normalPointIndex);

		if (catcherInfo != null)
		{
			currentCatcherId = catcherInfo.idx;
			catcherIndex = catcherInfo.tiCatcher;
			startTime = catcherInfo.stTime;
			endTime = catcherInfo.fiTime;

			// A catcher counts as running only when both its start and end times are positive.
			isActive = startTime > 0 && endTime > 0;

			isExistCatcherInfo = true;
		}

		Util_NGUI.Label_SetText(itemName, GetPointName(catcherType, (uint)catcherIndex));
		Util_NGUI.Label_SetText(lockDescriptionLabel, TableManager.kInstance.GetLanguageString(27526));

		if (isActive)
		{
			UnityHelper.SetActive(count, true);
			UnityHelper.SetActive(timeProgressbar, true);
			UnityHelper.SetActive(grade, false);
			
			// Start and end are seconds since the Unix epoch in UTC, converted to local time to
			// match DateTime.Now; e.g. startTime 1000 and endTime 4600 give a 3600-second span.
			utc_endCatcherTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime utc_startCatcherTime = utc_endCatcherTime.AddSeconds(startTime);
			utc_startCatcherTime = utc_startCatcherTime.ToLocalTime();
			utc_endCatcherTime = utc_endCatcherTime.AddSeconds(endTime);
			utc_endCatcherTime = utc_endCatcherTime.ToLocalTime();
			
			totalRemaindTime = utc_endCatcherTime - utc_startCatcherTime;
			
			Util_NGUI.Label_SetText(count, TableManager.kInstance.GetLanguageString(27503));
			
			isUpdateTime = true;
			// Called at once so the label and bar are correct before the first Update.
			UpdateRemainTime();
		}
		else if (AccountLevelLocked(catcherType, normalPointIndex))
		{
			Util_NGUI.Label_SetText(lockLevel, string.Format("Lv {0}", levelLimit));
			UnityHelper.SetActive(lockLevel, true);
			UnityHelper.SetActive(lockDescriptionLabel, true);
			UnityHelper.SetActive(lockContainer, true);
		}
		else
		{
			switch (catcherType)
			{
			// An unlocked Cash_1 point with no catcher shows 2 in the jewelry label, the same
			// figure passed to its purchase popup.
			case CatcherInfo.eType.Cash_1:
				if (isExistCatcherInfo)
					SetAvailable(true);
				else
				{
					Util_NGUI.Label_SetText(jewelryLabel, "2");
					UnityHelper.SetActive(jewelryContainer, true);
				}

				break;
			// Cash_2 shows the pre-step lock message until a Cash_1 catcher exists, and otherwise
			// shows 5.
			case CatcherInfo.eType.Cash_2:
				if (isExistCatcherInfo)
					SetAvailable(isExistCatcherInfo);
				else if (isPreStepLocked)
				{
					Util_NGUI.Label_SetText(lockDescriptionLabel, TableManager.kInstance.GetLanguageString(27532));
					UnityHelper.SetActive(lockLevel, false);
					UnityHelper.SetActive(lockDescriptionLabel, true);
					UnityHelper.SetActive(lockContainer, true);
				}
				else
				{
					Util_NGUI.Label_SetText(jewelryLabel, "5");
					UnityHelper.SetActive(jewelryContainer, true);
				}

				break;
			case CatcherInfo.eType.Normal:
				SetAvailable(isExistCatcherInfo);

				break;
			case CatcherInfo.eType.VIP:
				// VIP points need a VIP level of at least 1, shown as "P 1".
				if (isPremiumLevelLocked(catcherType))
				{
					Util_NGUI.Label_SetText(lockLevel, "P 1");
					UnityHelper.SetActive(lockLevel, true);
					UnityHelper.SetActive(lockDescriptionLabel, true);
					UnityHelper.SetActive(lockContainer, true);
				}
				else
				{
					SetAvailable(isExistCatcherInfo);
				}

				break;
			}
		}
	}

	void Clear()
	{
		isUpdateTime = false;
		UnityHelper.SetActive(timeProgressbar, false);
		UnityHelper.SetActive(grade, false);
		UnityHelper.SetActive(jewelryContainer, false);
		UnityHelper.SetActive(count, false);
		UnityHelper.SetActive(lockDescriptionLabel, false);
		UnityHelper.SetActive(lockContainer, false);
		UnityHelper.SetActive(lockLevel, false);
	}

	/// <summary>
	/// Available rows show the ready text; unavailable rows show the lock container with a message
	/// but no level.
	/// </summary>
	void SetAvailable(bool isAvailable)
	{
		if (isAvailable)
		{
			Util_NGUI.Label_SetText(count, TableManager.kInstance.GetLanguageString(27522));
			UnityHelper.SetActive(count, true);
		}
		else
		{
			Util_NGUI.Label_SetText(lockDescriptionLabel, TableManager.kInstance.GetLanguageString(27527));
			UnityHelper.SetActive(lockDescriptionLabel, true);
		}

		UnityHelper.SetActive(lockContainer, !isAvailable);
		UnityHelper.SetActive(lockLevel, false);
	}

	private int GetLimitLevel(CatcherInfo.eType catcherType, int normalPointIndex = 0)
	{
		int limit = 0;

		// AccountLevelLocked compares these fixed limits with the account level; a level below the
		// limit locks the point.
		switch (catcherType)
		{
		case CatcherInfo.eType.Cash_1:
				limit = 12;
			break;

		case CatcherInfo.eType.Cash_2:
				limit = 15;
			break;

		case CatcherInfo.eType.VIP:
				limit = 9;
			break;
		
		case CatcherInfo.eType.Normal:

			// For Normal points, the limit is the sLevel of the first level row, in the order
			// GetValues yields them, whose MaxCatcherCount reaches normalPointIndex; if no row
			// does, the limit stays 0 and the point is never level-locked.
			foreach (delta_T_Level.Data data in TableManager.kInstance.level.GetValues())
			{
				if (normalPointIndex <= data.MaxCatcherCount)
				{
					limit = data.sLevel;
					break;
				}
			}
			break;
		}
		
		return limit;
	}

	private string GetPointName(CatcherInfo.eType catcherType, uint catcherIndex = 0)
	{
		string result = string.Empty;
		
		// A placed catcher takes its name from its table row, and a missing row gives an empty
		// name; otherwise the name comes from the point type, with A and B telling the two cash
		// points apart.
		if (catcherIndex != 0)
		{
			delta_T_Catcher.Data catcherData = TableManager.kInstance.catcher.GetData(catcherIndex);
			
			if (catcherData != null)
			{
				result = TableManager.kInstance.GetLanguageString(catcherData.NameStringID);
			}
		}
		else
		{
			switch (catcherType)
			{
			case CatcherInfo.eType.Cash_1:
				result = TableManager.kInstance.GetLanguageString(27525, "A");
				break;
			case CatcherInfo.eType.Cash_2:
				result = TableManager.kInstance.GetLanguageString(27525, "B");
				break;
			case CatcherInfo.eType.Normal:
				result = TableManager.kInstance.GetLanguageString(27528);
				break;
			case CatcherInfo.eType.VIP:
				result = TableManager.kInstance.GetLanguageString(27524);
				break;
			}
		}
		
		return result;
	}

	private bool AccountLevelLocked(CatcherInfo.eType catcherType, int normalPointIndex = 0)
	{
		int levelLimit = GetLimitLevel(catcherType, normalPointIndex);

		return Global.account.userInfo.Level < levelLimit;
	}

	private bool isPremiumLevelLocked(CatcherInfo.eType catcherType)
	{
		bool result = false;

		if (catcherType == CatcherInfo.eType.VIP)
		{
			// Only VIP points have a premium lock; every other type returns false.
			result = Global.account.userInfo.VipLevel < 1;
		}

		return result;
	}

	private bool isPreStepLocked
	{
		get
		{
			// Only Cash_2 has a pre-step: it stays locked until CatcherDataManager holds a Cash_1
			// catcher.
			if (catcherType != CatcherInfo.eType.Cash_2)
				return false;


			bool isPreStepLocked = true;

			CatcherInfo catcherInfo_1 = CatcherDataManager.kInstance.GetCatcherInfo(CatcherInfo.eType.Cash_1);

			if (catcherInfo_1 != null)
			{
				isPreStepLocked = false;
			}
			
			return isPreStepLocked;
		}
	}
}
