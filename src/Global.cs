using System;
using System.Collections.Generic;
using Delta.Protocol;

/// <summary>
/// 게임 전역 상태: 계정, 기기 설정, 로그인/패치 정보, 이벤트.
/// </summary>
public static class Global
{
	// EventMan 이벤트 아이디
	public const int EvMan_Login_Completed = 1;
	public const int EvMan_Login_Failed = 2;
	public const int EvMan_UpdateItemInfo = 3;
	public const int EvMan_SHOP_INFO = 4;
	public const int EvMan_Friend_Info = 5;
	public const int EvMan_UpdateLocalPointInfo = 6;
	public const int EvMan_VipLevelUp = 7;

	/// <summary>
	/// 로그인한 계정. static 멤버는 이번 실행의 로그인 상태입니다.
	/// </summary>
	public class Account
	{
		public static bool login;
		public static bool createdAccount;
		public static bool firstUserInfoUpdated;

		public UserInfo userInfo = new UserInfo();
		public bool isReviewAccount;

		// 새 잔액을 저장하고 변화량을 돌려줍니다 (음수면 사용).
		public int UpdateCash(int cash)
		{
			int earned = cash - userInfo.Cash;
			userInfo.Cash = cash;
			return earned;
		}

		public int UpdateEco(int eco)
		{
			int earned = eco - userInfo.EcoPoint;
			userInfo.EcoPoint = eco;
			return earned;
		}
	}

	public class RankingInfo
	{
		public int season;
		public int seasonSub;
		public int seasonDays;
	}

	public class LoginReward
	{
		public RewardInfo[] maintenanceRewardList;
	}

	/// <summary>
	/// 아이템 구매 보너스 라이브 이벤트 (로그인 시 받은 loginLiveEvent 기준).
	/// </summary>
	public class EventItemBuy
	{
		public Action onEventInfoUpdate;

		public bool isAvailableTime
		{
			get
			{
				LiveEventInfo info = loginLiveEvent;
				if (info == null || info.Type != (int)eLiveEventType.ItemBuy_Bonus) return false;

				DateTime now = DateTime.UtcNow;
				return TimeUtility.FromUnixTimeToDateTime(info.StartUnixTime) <= now && now < TimeUtility.FromUnixTimeToDateTime(info.EndUnixTime);
			}
		}
	}

	public class EventManager
	{
		readonly List<Event> events = new List<Event>();

		// 같은 아이디의 이벤트는 새 정보로 바꿉니다.
		public void AddEvent(Event info)
		{
			if (info == null) return;
			events.RemoveAll(e => e.ID == info.ID);
			events.Add(info);
		}

		public Event FindEventInfo(Event.eType type)
		{
			return events.Find(e => e.Type == type);
		}

		// 진행 중인 이벤트가 하나라도 있는지
		public bool IsEnabled()
		{
			return events.Exists(e => e.IsEnabled());
		}
	}

	public class FishingSlot
	{
		readonly List<long> slotItems = new List<long>();

		// 계정이 바뀌면 장착 정보를 비웁니다.
		public void AllRemove()
		{
			slotItems.Clear();
		}
	}

	public static class LuckyBox
	{
		const int priceCash = 30;

		public static int GetPriceCash()
		{
			return priceCash;
		}
	}

	public static Account account = new Account();
	public static AccountPrefs accountPrefs = new AccountPrefs();
	public static RankingInfo rankingInfo = new RankingInfo();
	public static LoginReward loginReward = new LoginReward();
	public static EventItemBuy eventItemBuy = new EventItemBuy();
	public static EventManager eventManager = new EventManager();
	public static FishingSlot fishingSlot = new FishingSlot();
	public static AttendanceInfo attendanceInfo;
	public static AttendanceEventInfo attendanceEventInfo;

	static LiveEventInfo liveEvent;
	public static LiveEventInfo loginLiveEvent
	{
		get { return liveEvent; }
		set
		{
			liveEvent = value;
			eventItemBuy.onEventInfoUpdate.InvokeWithNullCheck();
		}
	}

	// 로그인 서버 응답
	public static string loginKey = string.Empty;
	public static string teltalioPayUrl = string.Empty;
	public static bool patchEnabled;
	public static int patchVersion = 1;
	public static string patchDownloadUrl = string.Empty;

	// 서버 상태 정보
	public static bool isReviewServer;
	public static bool otherPaymentMethodEnabled;
	public static bool PurchaseAnalytics = true;
	public static bool UnityAdsTestMode;
	public static bool FacebookBoastEnabled;

	// 게임 플레이로 들어갈 스테이지
	public static int selectedStateTableId;

	/// <summary>
	/// VersionConfig.version("1.0.20.11772")과 bundleVersion 으로 만든 버전 정보.
	/// </summary>
	public static VerInfo GetVersionInfo()
	{
		VerInfo info = new VerInfo();
		GetVersionInfo(ref info);
		return info;
	}

	public static void GetVersionInfo(ref VerInfo info)
	{
		if (info == null) info = new VerInfo();

		string[] parts = VersionConfig.version.Split('.');
		int[] numbers = new int[4];
		for (int i = 0; i < numbers.Length && i < parts.Length; ++i)
		{
			int.TryParse(parts[i], out numbers[i]);
		}

		info.Major = numbers[0];
		info.Minor = numbers[1];
		info.Build = numbers[2];
		info.Revision = numbers[3];
		info.VC = VersionConfig.bundleVersion;
	}

	/// <summary>
	/// 로그인하는 계정의 아이디를 마지막 로그인 아이디로 기기에 저장합니다: 받은 내 유저 정보의 UID,
	/// 없으면 (Play Games, 이메일로 찾은 계정, 저장된 계정) gameId.
	/// </summary>
	public static void ParseAndMyUserInfo()
	{
		long uid;
		string id = account.userInfo != null ? account.userInfo.UID : null;
		if (long.TryParse(string.IsNullOrEmpty(id) ? accountPrefs.gameId : id, out uid))
		{
			accountPrefs.LastLoginUserId = uid;
			accountPrefs.Save();
		}
	}
}
