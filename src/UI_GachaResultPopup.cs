using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Delta.Protocol;

/// <summary>
/// 가챠 결과 팝업
/// </summary>
public class UI_GachaResultPopup : MonoBehaviour
{
	/// <summary>
	/// 가챠 키 정보 인벤트
	/// </summary>
	public delegate void OnGachaKeyInfo(int goldKey, int? freeNormalTime, int? freeSpecialTime);

	/// <summary>
	/// 가챠 열쇠 정보 갱신request 이벤트
	/// </summary>
	public OnGachaKeyInfo receiveDelegate;


	/// <summary>
	/// Reward shown in place of an item (gold, key and so on); passed to UI_GachaItem.SetIconItem
	/// with its type and count.
	/// </summary>
	public class GetNotItemInfo
	{
		/// <summary>
		/// Ui가챠Item 타입
		/// </summary>
		public UI_GachaItem.eGachaItemType getType = UI_GachaItem.eGachaItemType.Type_Gold;
		/// <summary>
		/// 아이템 개수
		/// </summary>
		public uint getCount;
	}

	/// <summary>
	/// 애드 버튼 라벨
	/// </summary>
	public UILabel addBuyText;

	/// <summary>
	/// 애드 버튼 가격 라벨
	/// </summary>
	public UILabel addBuyPrice;

	/// <summary>
	/// 애드 버튼 Icon
	/// </summary>
	public UISprite addBuyIcon;

	/// <summary>
	/// 확인 버튼
	/// </summary>
	public UIButton okButton;

	/// <summary>
	/// 추가 구매 버튼
	/// </summary>
	public UIButton buyButton;

	/// <summary>
	/// 가챠 뽑기 결과 item 부모 inspector
	/// </summary>
	public Transform singleItemRoot;

	/// <summary>
	/// 가챠 뽑기 결과 item 부모 inspector
	/// </summary>
	public Transform[] multiItemRoot;

	/// <summary>
	/// 보상 item 생성 tween 
	/// </summary>	
	public kUITweenPlayer onceItemRootParent;

	/// <summary>
	/// 보상 item 생성 tween 
	/// </summary>
	public kUITweenPlayer multiItemRootParent;

	public string uiGachaItemName = string.Empty;

	public string gachaFishPrefabName = string.Empty;

	/// <summary>
	/// Cast to GachaUseReq.eMachine. Values 1 and 3 hide the buy button in SetButton, and only 2
	/// lets OnAddBuy send another draw.
	/// </summary>
	int machineType = 0;

	/// <summary>
	/// 결과 한개 또는 여러개 설정
	/// </summary>
	int buttonType = 0;

	/// <summary>
	/// 구매 할 때 처리 결정
	/// </summary>
	int priceType = 0;

	/// <summary>
	/// 어레이 위치 기준 5
	/// </summary>
	int maxArrayCount = 5;

	/// <summary>
	/// 아이템 설정 유무
	/// </summary>
	bool isSetItems = false;

	/// <summary>
	/// 황금 열쇠 
	/// </summary>
	public int specialKey { get;  set; }

	/// <summary>
	/// Opening-animation object, instantiated once in Awake and destroyed in OnDestroy because it
	/// is not parented to this popup.
	/// </summary>
	GameObject gachaFishObject = null;
	Animator gachaFishObjectAnimator = null;

	UI_GachaItem[] uiGachaItems;

	/// <summary>
	/// Buttons and result roots start hidden; they are shown only after the animation and the
	/// tweens finish.
	/// </summary>
	void Awake()
	{
		UnityHelper.SetActive(okButton, false);
		UnityHelper.SetActive(buyButton, false);
		UnityHelper.SetActive(onceItemRootParent, false);
		UnityHelper.SetActive(multiItemRootParent, false);

		CreateGachaFishObject();
		if (null == uiGachaItems)
		{
			// Sized by maxArrayCount, so at most five result slots are filled; later slots stay
			// null.
			uiGachaItems = new UI_GachaItem[maxArrayCount];
		} 
	}

	void OnDestroy()
	{
		UnityHelper.DestroyObject(gachaFishObject);
	}

	void Start()
	{
		UnityHelper.SetActive(gachaFishObject, true);
	}

	/// <summary>
	/// Every DirectCallEvent under the prefab reports the end of the animation, so cCheckSetItem
	/// may start more than once if several fire.
	/// </summary>
	void CreateGachaFishObject()
	{
		// 물고기 
		GameObject gachaFish = ResourcesManager.Instantiate(gachaFishPrefabName);
		if (null != gachaFish)
		{
			gachaFishObject = gachaFish;
			Transform treasureBox  = gachaFish.transform.Find("Treasure_box");
			// Assumes the prefab has a "Treasure_box" child; Find returns null without it and the
			// next line would throw.
			gachaFishObjectAnimator = treasureBox.gameObject.GetComponent<Animator>();
			gachaFishObject.SetActive(false);

			DirectCallEvent[] directCallEvents = gachaFishObject.GetComponentsInChildren<DirectCallEvent>(true);
			for ( int i = 0; i < directCallEvents.Length; ++i )
			{
				directCallEvents[i].onGachaFishAnimationEnd += OnFinishGachaFishAnimation;
			}
		}
	}

	public void OnFinishGachaFishAnimation()
	{
		// The animation can end before the server reply arrives, so the wait is done in a
		// coroutine instead of showing items here.
		StartCoroutine(cCheckSetItem());
	}

	/// <summary>
	/// 물고기 애니메이션 종료 후 아이템이 설정 되어 있는지 체크
	/// </summary>
	IEnumerator cCheckSetItem()
	{
		// 아이템 설정 될 때 까지 대기
		while (false == isSetItems)
		{
			yield return null;
		}

		// 게임 오브젝트 비 활성화
		UnityHelper.SetActive(gachaFishObject, false);
		// Button types 1 and 3 use the single-item layout; any other value uses the multi-item
		// layout.
		if (1 == buttonType || 3 == buttonType)
		{
			UnityHelper.SetActive(onceItemRootParent, true);
			onceItemRootParent.Play();
		}
		else
		{
			UnityHelper.SetActive(multiItemRootParent, true);
			multiItemRootParent.Play();
		}
	}

	/// <summary>
	/// 들어오고 나간 연출 모두 완료 되었을 경우 버튼 노출
	/// </summary>
	public void OnFinishTweenEffect()
	{
		// Runs after the reward tweens, so the top bar moves to the new gold, cash and eco-point
		// values only once the rewards are visible.
		UI_AccountTopInfo.sUpdateMoveToGold(true);
		UI_AccountTopInfo.sUpdateMoveToCash(true);
		UI_AccountTopInfo.sUpdateMoveToEcoPoint(true);

		UnityHelper.SetActive(okButton, true);
		// AdFree and Normal draws get no cash repeat button; only the OK button is shown.
		bool isEnableCashButton = !((Delta.Protocol.GachaUseReq.eMachine)machineType == Delta.Protocol.GachaUseReq.eMachine.AdFree
								|| (Delta.Protocol.GachaUseReq.eMachine)machineType == Delta.Protocol.GachaUseReq.eMachine.Normal);
		UnityHelper.SetActive(buyButton, isEnableCashButton);
	}

	public void SetGachaType(int _machineType, int _buttonType)
	{
		machineType = _machineType;
		buttonType	= _buttonType;
	}

	/// <summary>
	/// Hides the old results by alpha and keeps the instances, so a repeat draw reuses the same
	/// slots.
	/// </summary>
	void ResetItems()
	{
		if (null != uiGachaItems)
		{
			for (int i = 0; i < maxArrayCount; ++i)
			{
				if (null != uiGachaItems[i])
				{
					uiGachaItems[i].SetAlpha(0f);
				}
			}
		}
	}


	/// <summary>
	/// prefab create 
	/// </summary>
	void CreateGachaItem(int currentGachaItemIndex, Transform _parentTransform)
	{
		// Creates a slot only once. An index past the array or an already filled slot is left as
		// it is.
		if ((uiGachaItems.Length > currentGachaItemIndex) && (null == uiGachaItems[currentGachaItemIndex]))
		{
			GameObject instance = ResourcesManager.Instantiate(uiGachaItemName);
			if (null == instance)
			{
				return;
			}

			UI_GachaItem uiGachaItem = instance.GetComponent<UI_GachaItem>();
			if (null == uiGachaItem)
			{
				return; 
			}

			uiGachaItems[currentGachaItemIndex] = uiGachaItem;
			uiGachaItems[currentGachaItemIndex].transform.parent		= _parentTransform;
			uiGachaItems[currentGachaItemIndex].transform.localPosition = Vector3.zero;
			uiGachaItems[currentGachaItemIndex].transform.localScale	= Vector3.one;
		}
	}

	/// <summary>
	/// 서버로 오는 정보 설정
	/// </summary>
	public void SetItems(GachaUseRes.GetItemDisplayInfo[] itemDisplayInfos, List<GetNotItemInfo> getNotItemInfos)
	{
		// Returns only when both lists are empty or null. isSetItems then stays false, and
		// cCheckSetItem keeps waiting.
		if (null == itemDisplayInfos || 0 >= itemDisplayInfos.Length)
		{
			if (null == getNotItemInfos || 0 >= getNotItemInfos.Count)
			{
				Debug.LogError(string.Format("UI_GachaResultPopup : SetItems() - itemDisplayInfos NULL Reference!! [{0}]", (null != itemDisplayInfos) ? itemDisplayInfos.Length : 0));
				Debug.LogError(string.Format("UI_GachaResultPopup : SetItems() - getNotItemInfos NULL Reference!! [{0}]", (null != getNotItemInfos) ? getNotItemInfos.Count : 0));
				return;
			}
		}

		// The single layout shows only the first entry; a real item comes before a non-item
		// reward.
		if (1 == buttonType || 3 == buttonType)
		{
			CreateGachaItem(0, singleItemRoot);

			if (null != itemDisplayInfos && 0 < itemDisplayInfos.Length)
			{
				if (null != uiGachaItems[0])
				{
					uiGachaItems[0].SetUiItem(itemDisplayInfos[0]);
				}
			}
			else if (null != getNotItemInfos && 0 < getNotItemInfos.Count)
			{
				if (null != uiGachaItems[0])
				{
					uiGachaItems[0].SetIconItem(getNotItemInfos[0].getType, getNotItemInfos[0].getCount);
				}
			}
		}
		else
		{
			// gacha item set 
			int currentArrayIndex = 0;
			// Real items fill slots first and non-item rewards continue from the next index. For
			// example, 3 items and 2 rewards fill slots 0 to 4.
			if (null != itemDisplayInfos)
			{
				for (int i = 0; i < itemDisplayInfos.Length; ++i)
				{
					// When there are more results than multiItemRoot entries, no slot is created.
					// The existing array entry is still read, so the index must stay under
					// maxArrayCount.
					if (multiItemRoot.Length > currentArrayIndex)
					{
						CreateGachaItem(currentArrayIndex, multiItemRoot[currentArrayIndex]);
					}

					if (null != uiGachaItems[currentArrayIndex])
					{
						uiGachaItems[currentArrayIndex].SetUiItem(itemDisplayInfos[i]);
					}

					++currentArrayIndex;
				}
			}

			if (null != getNotItemInfos)
			{
				for (int i = 0; i < getNotItemInfos.Count; ++i)
				{
					if (multiItemRoot.Length > currentArrayIndex)
					{
						CreateGachaItem(currentArrayIndex, multiItemRoot[currentArrayIndex]);
					}

					if (null != uiGachaItems[currentArrayIndex])
					{
						uiGachaItems[currentArrayIndex].SetIconItem(getNotItemInfos[i].getType, getNotItemInfos[i].getCount);
					}

					++currentArrayIndex;
				}
			}
		}
		// set 완료
		isSetItems = true;
	}

	/// <summary>
	/// 추가 구매 버튼 설정
	/// </summary>
	public void SetButton(int specialKeyCount)
	{
		specialKey = specialKeyCount;

		Table.delta_T_Level.Data levelData = kSingletonPersistent<TableManager>.Instance.level.GetData((uint)Global.account.userInfo.Level);
		if (null == levelData)
		{
			Debug.LogError(string.Format("Table Level Data Loading Failed!! Level ID = [{0}]", Global.account.userInfo.Level));
			return; 
		}

		// For AdFree and Normal, the OK button is centred because no buy button sits beside it.
		switch ((Delta.Protocol.GachaUseReq.eMachine)machineType)
		{
			case GachaUseReq.eMachine.AdFree:
			case GachaUseReq.eMachine.Normal:
			{
				if (null != okButton)
				{
					Vector3 position = okButton.transform.localPosition;
					position.x = 0f;
					okButton.transform.localPosition = position;
				}
				break;
			}
		}
		
		string buyPirce = string.Empty;
		// priceType goes to the server in GachaUseReq. The values used here are 1 (Normal or AdFree
		// machine), 2 (gold key) and 4 (gem).
		if (GachaUseReq.eMachine.Normal == (GachaUseReq.eMachine)machineType || GachaUseReq.eMachine.AdFree == (GachaUseReq.eMachine)machineType)
		{
			priceType = 1;
			UnityHelper.SetActive(buyButton, false);
		}
		else if (GachaUseReq.eButton.OneTime == (GachaUseReq.eButton)buttonType)
		{
			//Text Set
			Util_NGUI.Label_SetText(addBuyText, kSingletonPersistent<TableManager>.Instance.GetLanguageString(28007));//광고보고 한번 더 뽑기
			// With fewer gold keys than a draw takes, the repeat single draw costs gems; otherwise it
			// uses keys.
			if (levelData.OneCashTreasureNeedKey > specialKeyCount)
			{
				if (null != addBuyIcon) { addBuyIcon.spriteName = Util_NGUI.GetUIIconName(Delta.Protocol.eMailType.Cash); }
				buyPirce = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10003), levelData.OneCashTreasureNeedGem);
				Util_NGUI.Label_SetText(addBuyPrice, buyPirce);
				priceType = 4;
			}
			else
			{
				// 황금 열쇠 사용에서 오는 1회 사용
				if (null != addBuyIcon) { addBuyIcon.spriteName = Util_NGUI.GetUIIconName(Delta.Protocol.eMailType.GoldKey); }
				buyPirce = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10003), levelData.OneCashTreasureNeedKey);
				Util_NGUI.Label_SetText(addBuyPrice, buyPirce);
				priceType = 2;
			}
		}
		else
		{
			//Text Set
			Util_NGUI.Label_SetText(addBuyText, kSingletonPersistent<TableManager>.Instance.GetLanguageString(28008));//5번 뽑기
			//AddBuy Icon
			if (null != addBuyIcon) { addBuyIcon.spriteName = Util_NGUI.GetUIIconName(Delta.Protocol.eMailType.Cash); }
			//Cost Text
			buyPirce = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10003), levelData.FiveCashTreasureNeedGem);
			Util_NGUI.Label_SetText(addBuyPrice, buyPirce);
			priceType = 4;
		}
	}

	/// <summary>
	/// AddBuy
	/// </summary>
	public void OnAddBuy()
	{
		// Only the Special machine can draw again from this popup.
		if (GachaUseReq.eMachine.Special != (GachaUseReq.eMachine)machineType)
		{
			return;	// 골드 열쇠의 경우 구매 불가
		}

		Table.delta_T_Level.Data levelData = kSingletonPersistent<TableManager>.Instance.level.GetData((uint)Global.account.userInfo.Level);
		if (null != levelData)
		{
			// 가격 충분 여부 체크
			switch ((Delta.Protocol.GachaUseReq.eButton)buttonType)
			{
				case GachaUseReq.eButton.OneTime:
				{
					// Blocked only when both keys and gems are short. Either one is enough for a
					// single draw.
					if (specialKey < levelData.OneCashTreasureNeedKey &&
						Global.account.userInfo.Cash < levelData.OneCashTreasureNeedGem)
					{
						// 캐쉬충전 있게 끔 알림팝업 생성
						UI_PopupManager.sCreateChargeCashContinue();
						return;
					}
					break;
				}
				case GachaUseReq.eButton.FiveTimes:
				{
					if (Global.account.userInfo.Cash < levelData.FiveCashTreasureNeedGem)
					{
						// 캐쉬충전 있게 끔 알림팝업 생성
						UI_PopupManager.sCreateChargeCashContinue();
						return;
					}
					break;
				}
			}
		}

		// The buttons hide and the flag clears before sending, so a second tap cannot resend and
		// the new results wait for the next animation.
		UnityHelper.SetActive(okButton, false);
		UnityHelper.SetActive(buyButton, false);
		isSetItems = false;

		ResetItems();

		StartCoroutine(this.cSendGachaUse());
	}

	/// <summary>
	/// 가챠 리퀘스트
	/// </summary>
	/// <returns></returns>
	IEnumerator cSendGachaUse()
	{
		Protocol_GACHA_Use protocol = Util_Protocol.ProtocolBaseGet<Protocol_GACHA_Use, GachaUseReq, GachaUseRes>.Send(
			new GachaUseReq
			{
				Machine   = machineType,
				Button    = buttonType,
				PriceType = priceType
			},
			this.OnEvent_GachaUse
		);

		while (false == protocol.bDone)
		{
			yield return protocol.Wait();
		}
	}

	void OnEvent_GachaUse(object protocol, bool success)
	{
		Protocol_GACHA_Use gachaUse = protocol as Protocol_GACHA_Use;
		if (null == gachaUse)
		{
			return;
		}

		if (success)
		{
			// Plays the opening animation again for the new draw. It ends with
			// OnFinishGachaFishAnimation, which waits for SetItems below.
			UnityHelper.SetActive(gachaFishObject, true);

			Table.delta_T_Level.Data levelData = kSingletonPersistent<TableManager>.Instance.level.GetData((uint)Global.account.userInfo.Level);
			if (null == levelData)
			{
				Debug.LogError(string.Format("Table Level Data Loading Failed!! Level ID = [{0}]", Global.account.userInfo.Level));
				return; 
			}

			// 황금 열쇠 정보
			if (receiveDelegate != null)
			{
				// Lets the owner refresh its key count and free-draw times from the server reply.
				receiveDelegate(gachaUse.goldKey, gachaUse.ResData.NormalFreeOpenNextUnixTime, gachaUse.ResData.SpecialFreeOpenNextUnixTime);
			}

			// item set 
			SetItems(gachaUse.ResData.GetItemForDisplay, gachaUse.getNotItemInfos);
			// 버튼 설정
			SetButton(gachaUse.goldKey);
		}
		else
		{
			// 팝업 닫기
			UI_PopupManager.single.Close();
		}
	}
}//public class UI_GachaResultPopup : MonoBehaviour
