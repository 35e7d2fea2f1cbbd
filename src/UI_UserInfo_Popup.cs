/*
 * Fills a user's profile popup in two steps. SetPointInfo writes the record label at once from the
 * stage table and the lobby's local point data, then asks UserDataManager for the user's brief
 * info. When the answer arrives, OnUserInfo fills the nickname, level and picture. The popup
 * closes by destroying its own object.
 */
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 유저 프로필 팝업: 닉네임, 레벨, 사진과 한 포인트에서의 최대어 기록.
/// </summary>
public class UI_UserInfo_Popup : MonoBehaviour
{
	public UILabel nickName;
	public UILabel level;
	public UILabel record;
	public UI_UserPicture picture;

	public void SetPointInfo(string uid, int pointTableId)
	{
		TableManager table = TableManager.Instance;
		Table.delta_T_Stage.Data stage = table.fishStage.GetData((uint)pointTableId);
		// Without a lobby or its point manager there is no point info, so the size part of the
		// record stays blank while the stage name still shows.
		UI_LocalPointManager.PointInfo info = (null != Lobby.singletone && null != Lobby.singletone.localPointManager)
			? Lobby.singletone.localPointManager.GetPoint((uint)Global.account.userInfo.SeasonNum, (uint)Global.accountPrefs.UI_SelectedLocalPointId, (uint)pointTableId)
			: null;
		Util_NGUI.Label_SetText(record, "{0} {1}", (null != stage) ? table.GetLanguageString(stage.NameStringID) : string.Empty,
			(null != info) ? table.GetLanguageString(10015, info.big_fish_size) : string.Empty);

		kSingletonPersistent<UserDataManager>.Instance.Request(uid, OnUserInfo, false);
	}

	void OnUserInfo(RequestData<string, UserInfoBrief> request)
	{
		// 답이 오기 전에 닫혔으면 할 일이 없습니다.
		if (null == this || !request.IsRequestSucceed()) return;

		UserInfoBrief user = request.GetInfo();
		Util_NGUI.Label_SetText(nickName, user.GetNickName());
		Util_NGUI.Label_SetText(level, TableManager.Instance.GetLanguageString(10001, user.Level));
		if (null != picture)
		{
			picture.Set(user.GetProfileImageUrl(), null, true);
		}
	}

	public void OnClose()
	{
		Destroy(gameObject);
	}
}
