using UnityEngine;

/// <summary>
/// 가방의 아이템 한 칸. item.ID 는 서버의 아이템 UID 입니다.
/// </summary>
public class UI_Item : MonoBehaviour
{
	public class Item
	{
		public long ID;
	}

	public Item item = new Item();
}
