/*
 * Keeps a persistent list of per-package purchase records fetched from the server and answers
 * availability questions about table packages. Request starts a coroutine that replaces the list
 * on success and then marks loading as finished. AddPackageInfo merges single records in by table
 * index. Availability checks treat a package with no record as available, so they return true
 * before loading finishes or after a failed request.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Delta;
using Delta.Protocol;
using Table;

public class PackageStatus : kSingletonPersistent<PackageStatus>
{
	private List<PackageInfo> packageStatusInfo = new List<PackageInfo>();
	public 	List<PackageInfo> pkgInfos { get { return packageStatusInfo; } }

	private bool isLoaded;

    public bool IsLoaded()
    {
        return isLoaded;
    }

	public void Request()
	{
        StartCoroutine(cRequestPackageInfo());
	}

	/// <summary>
	/// The loaded flag is set even when the request fails, so IsLoaded means the attempt ended, not
	/// that data arrived; on failure the old list is kept.
	/// </summary>
	IEnumerator cRequestPackageInfo()
	{
		var packageInfoReq = new ServerRequest<GetPackageInfoReq, GetPackageInfoRes>();
		packageInfoReq.openErrorMsgBoxWhenReqFailed = true;
		yield return packageInfoReq.Send();

		if(packageInfoReq.IsSuccess())
		{
			packageStatusInfo.Clear();
			for(int i = 0; i < packageInfoReq.res.Info.Length; i++)
			{
				packageStatusInfo.Add(packageInfoReq.res.Info[i]);
			}
		}
		isLoaded = true;
	}

	// 테이블 아이디로 패키지정보 얻어오기
	public PackageInfo GetPackageInfo(int tableIndex)
	{
		// Linear scan that returns the first record with a matching table index, or null when none
		// matches.
		for(int i = 0; i < packageStatusInfo.Count; i++)
		{
			if(packageStatusInfo[i].tableIndex == tableIndex)
			{
				return packageStatusInfo[i];
			}
		}
		return null;
	}

	// 아이템 판매 유효기간 지났는지 확인하는 api
	public bool IsAvailable(int tableIndex)
	{
		var packageInfo = GetPackageInfo(tableIndex);
		// A missing record gives true: a package never bought has no entry and counts as
		// available.
		if(packageInfo != null)
		{
			if(packageInfo.IsAvailable() == false)
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAvailablePromotionForCurrentPlatform(Table.delta_T_PackagePromotion.Data promotion)
	{
		// On Android or iPhone the per-platform flag decides, with nonzero meaning on; every other
		// platform counts as available.
		if(Application.platform == RuntimePlatform.Android) {
			return promotion.AndroidProOn != 0;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return promotion.IOSProOn != 0;
		}

		return true;
	}

	public bool IsAvailablePromotion(int promotionIndex)
	{
		var count = 0;
		// True once at least one table package in the promotion is currently available.
		foreach (var package in TableManager.Instance.package.GetValues())
		{
			if(package.PromotionIdx == promotionIndex && kSingletonPersistent<PackageStatus>.Instance.IsAvailable((int)package.Idx))
			{
				count++;
			}
		}
		return count > 0;
	}

	// 신규 패키지 정보를 담으라고 하면 패키지정보 리스트에 추가하는 api
	public void AddPackageInfo(PackageInfo packageInfo)
	{
		// An existing record with the same table index is replaced in place, keeping list order;
		// otherwise the record is appended.
		for(int i = 0; i < packageStatusInfo.Count; i++)
		{
			if(packageStatusInfo[i].tableIndex == packageInfo.tableIndex)
			{
				packageStatusInfo[i] = packageInfo;
				return;
			}
		}
		packageStatusInfo.Add(packageInfo);
	}
}
