/*
 * Integer codes for rewards, tool slots, friend messages, live events, shop kinds, mail contents
 * and mail senders. Explicit values pin each member's number whatever the member order.
 */
using Delta.Protocol;
using UnityEngine;

namespace Delta.Protocol
{
	public enum eCBT_Reward
	{
		EcoPointEvent = 1,
		BigFishEvent = 2,
	}

	public enum eToolSlotIndex
	{
		Bob = 0,
		/// <summary>
		/// Unvalued members count up from the previous one, so Line is 1 and NightChemi is 4.
		/// </summary>
		Line,
		Needle,
		DayChemi,
		NightChemi,
	}

	public enum eFriendMessageType
	{
		RequestStamina = 1,
	}

	public enum eLiveEventType
	{
		Login = 1,
		ItemBuy_Bonus = 2,
	}

	public enum eShopType
	{
		Normal = 1,
		VIP,
		Brand,
		Eco,
		Booster,
	}

	public enum eMailType
	{
		Gold = 1,
		Cash,
		Stamina,
		Item,
		NormalKey,
		GoldKey,
		TuningOil,
		RPoint,
		EcoPoint,
		NormalPowder,
		BattleCoin,
		GoldPowder,

		/// <summary>
		/// Real jumps to 100 after GoldPowder at 12, which leaves 13 to 99 unused.
		/// </summary>
		Real = 100,
	}

	public enum eSenderType
	{
		Normal = 0,
		AttendanceEvent = 1,
		FriendInvite = 2,
		/// <summary>
		/// Event is 4, so no sender type has the value 3.
		/// </summary>
		Event = 4,
		Tutorial = 5,
		Mission = 6,
		RecvStamina = 7,

		CBT_Reward = 10,

		ServiceCheck = 11,
		RankingPointSyncErrorReward = 12,
		GamePlayErrorReward = 13,
		HappyNewYearGift = 14,
		ContestReward = 15,
		LuckyBox = 16,
		Event2 = 17,
		FishBook = 18,
		UpdateCelebrationGift = 19,
		NewUserWelcomeGift = 20,
		RankingSeasonReward = 21,
		RankingWeeklyReward = 22,
		RankingDailyReward = 23,

		Package1 = 101,
		/// <summary>
		/// Package2 through Package30 continue from 101 and end at 130.
		/// </summary>
		Package2,
		Package3,
		Package4,
		Package5,
		Package6,
		Package7,
		Package8,
		Package9,
		Package10,
		Package11,
		Package12,
		Package13,
		Package14,
		Package15,
		Package16,
		Package17,
		Package18,
		Package19,
		Package20,
		Package21,
		Package22,
		Package23,
		Package24,
		Package25,
		Package26,
		Package27,
		Package28,
		Package29,
		Package30,

		FreeAd_Offerwall = 200,
		/// <summary>
		/// FreeVideoAd and Counpon follow as 201 and 202.
		/// </summary>
		FreeVideoAd,
		Counpon,
	}
}
