using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 포인트 지도: 고른 지역(UI_SelectedLocalPointId)의 포인트들을 맞추고, 이번 시즌 포인트별 최대어 기록을
/// 받아 EvMan_UpdateLocalPointInfo 로 알립니다.
/// </summary>
public class UI_LocalPointManager : MonoBehaviour
{
	public class PointInfo
	{
		public int point;
		public string big_fish_uid;		// 비어 있으면 아직 기록이 없음
		public float big_fish_size;
	}

	public UI_Point[] points;
	// 연속 낚시 튜토리얼이 가리킬 포인트
	public int tutorialPointTableId = 1;

	readonly Dictionary<string, PointInfo> pointInfos = new Dictionary<string, PointInfo>();

	void Start()
	{
		kSingleton<PointNewActiveDataManager>.Instance.AddNewStages();
		foreach (UI_Point point in points)
		{
			point.Set(point.pointTableId, point.pointTableId == tutorialPointTableId);
		}
		StartCoroutine(UpdatePointInfo());
	}

	IEnumerator UpdatePointInfo()
	{
		int season = Global.account.userInfo.SeasonNum;
		int localPoint = Global.accountPrefs.UI_SelectedLocalPointId;

		ServerRequest<LocalPointInfoReq, LocalPointInfoRes> protocol = new ServerRequest<LocalPointInfoReq, LocalPointInfoRes>();
		protocol.req.Season = season;
		protocol.req.LocalPoint = localPoint;
		yield return protocol.Send();
		if (!protocol.IsSuccess()) yield break;

		// 서버는 기록이 있는 포인트만 보내므로, 나머지는 기록 없음으로 채웁니다.
		PointInfo[] received = protocol.res.Points ?? new PointInfo[0];
		foreach (UI_Point point in points)
		{
			PointInfo info = Array.Find(received, i => null != i && i.point == point.pointTableId);
			pointInfos[Key((uint)season, (uint)localPoint, (uint)point.pointTableId)] = info ?? new PointInfo { point = point.pointTableId, big_fish_uid = string.Empty };
		}
		EventMan.sSendEvent(Global.EvMan_UpdateLocalPointInfo);
	}

	// 아직 받지 못했으면 null
	public PointInfo GetPoint(uint season, uint localPoint, uint point)
	{
		PointInfo info;
		pointInfos.TryGetValue(Key(season, localPoint, point), out info);
		return info;
	}

	static string Key(uint season, uint localPoint, uint point)
	{
		return season + "/" + localPoint + "/" + point;
	}
}
