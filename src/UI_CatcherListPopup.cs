using System.Linq;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 채집 포인트 목록: VIP, 유료 포인트 둘, 그리고 레벨 표의 가장 큰 수까지의 일반 포인트를 한 줄씩 둡니다.
/// </summary>
public class UI_CatcherListPopup : MonoBehaviour
{
	public UIGrid grid;
	public string catcherListItemName = string.Empty;

	void Awake()
	{
		CreateItem(CatcherInfo.eType.VIP, 0);
		CreateItem(CatcherInfo.eType.Cash_1, 0);
		CreateItem(CatcherInfo.eType.Cash_2, 0);
		int normalCount = TableManager.kInstance.level.GetValues().Max(data => data.MaxCatcherCount);
		for (int i = 1; i <= normalCount; ++i)
		{
			CreateItem(CatcherInfo.eType.Normal, i);
		}
		Refresh();
	}

	void CreateItem(CatcherInfo.eType catcherType, int normalPointIndex)
	{
		UI_CatcherListItem item = ResourcesManager.InstantiateFromResources<UI_CatcherListItem>(catcherListItemName, grid, false);
		item.name = catcherType.ToString() + (0 < normalPointIndex ? normalPointIndex.ToString() : string.Empty);
		item.catcherType = catcherType;
		item.normalPointIndex = normalPointIndex;
	}

	/// <summary>
	/// 줄이 유료 포인트를 연 뒤 SendMessageUpwards("Refresh") 로도 부릅니다. 일반 포인트는 목록의 순서대로 줄에 놓입니다.
	/// </summary>
	void Refresh()
	{
		CatcherInfo[] normals = CatcherDataManager.kInstance.catcherInfos.Where(info => info.Type == CatcherInfo.eType.Normal).ToArray();
		foreach (UI_CatcherListItem item in grid.GetComponentsInChildren<UI_CatcherListItem>())
		{
			CatcherInfo info = (CatcherInfo.eType.Normal != item.catcherType) ? CatcherDataManager.kInstance.GetCatcherInfo(item.catcherType)
				: (item.normalPointIndex <= normals.Length ? normals[item.normalPointIndex - 1] : null);
			item.SetItemByCatcherListPopup(item.catcherType, info, item.normalPointIndex);
		}
	}
}
