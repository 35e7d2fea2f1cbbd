using System.Collections;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 튜닝 슬롯: 서버의 튜닝 정보 (아이템이 든 슬롯) 와 슬롯마다 여는 조건.
/// </summary>
public class TuningDataManager : kSingletonPersistent<TuningDataManager>
{
	/// <summary>
	/// 슬롯을 여는 레벨. isVip 면 needLevel 은 프리미엄 (VIP) 레벨입니다.
	/// </summary>
	public class TuningSlotLevel
	{
		public bool isVip;
		public int needLevel;
	}

	// 슬롯 1..8: 일반 슬롯 셋, 프리미엄 슬롯 다섯
	static readonly TuningSlotLevel[] slotLevels =
	{
		new TuningSlotLevel { needLevel = 1 }, new TuningSlotLevel { needLevel = 5 }, new TuningSlotLevel { needLevel = 10 },
		new TuningSlotLevel { isVip = true, needLevel = 1 }, new TuningSlotLevel { isVip = true, needLevel = 2 }, new TuningSlotLevel { isVip = true, needLevel = 3 },
		new TuningSlotLevel { isVip = true, needLevel = 4 }, new TuningSlotLevel { isVip = true, needLevel = 5 },
	};

	TuningInfoRes.Slot[] slots = new TuningInfoRes.Slot[0];

	public IEnumerator cSendTuningInfo()
	{
		ServerRequest<TuningInfoReq, TuningInfoRes> protocol = new ServerRequest<TuningInfoReq, TuningInfoRes> { openErrorMsgBoxWhenReqFailed = true };
		yield return protocol.Send();

		if (protocol.IsSuccess())
		{
			slots = protocol.res.SlotList ?? new TuningInfoRes.Slot[0];
			kSingleton<LobbyNewActiveDataManager>.Instance.currentState |= LobbyNewActiveDataManager.eInfoCompleteState.TuningInfo;
		}
	}

	/// <summary>
	/// slotIndex 는 1..8. 아이템이 든 슬롯이 아니면 null.
	/// </summary>
	public TuningInfoRes.Slot GetTuningInfoToSlotIndex(int slotIndex)
	{
		return System.Array.Find(slots, slot => slot.Index == slotIndex);
	}

	public TuningInfoRes.Slot GetTuningInfoToUID(long itemUID)
	{
		return System.Array.Find(slots, slot => slot.ItemUID == itemUID);
	}

	public TuningSlotLevel GetSlotLevelToSlotIndex(int slotIndex)
	{
		return (0 < slotIndex && slotLevels.Length >= slotIndex) ? slotLevels[slotIndex - 1] : null;
	}
}
