using UnityEngine;

public static class NguiHelper
{
	/// <summary>
	/// UIRoot 기준 절대 위치 (NGUI 좌표 단위).
	/// </summary>
	public static Vector2 GetAbsPosition(Transform transform)
	{
		UIRoot root = transform.GetComponentInParent<UIRoot>();
		Vector3 position = (root != null) ? root.transform.InverseTransformPoint(transform.position) : transform.position;
		return new Vector2(position.x, position.y);
	}
}
