/*
 * Wrappers over common GameObject and Component calls that do nothing when given null.
 */
using UnityEngine;

/// <summary>
/// null 체크를 포함한 자주 쓰는 GameObject/Component 처리 모음.
/// </summary>
public static class UnityHelper
{
	public static void SetActive(GameObject go, bool active)
	{
		// Skips the call when the object's own flag already matches. activeSelf ignores parents,
		// so a child of an inactive parent still counts as active here.
		if (go != null && go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	public static void SetActive(Component component, bool active)
	{
		if (component != null)
		{
			SetActive(component.gameObject, active);
		}
	}

	public static void EnableMonoBehaviour(Behaviour behaviour, bool enable)
	{
		if (behaviour != null)
		{
			behaviour.enabled = enable;
		}
	}

	public static void DestroyObject(GameObject go, bool immediate = false)
	{
		if (go == null) return;

		if (immediate)
		{
			Object.DestroyImmediate(go);
		}
		else
		{
			Object.Destroy(go);
		}
	}

	public static void DeleteAllChildren(Transform parent)
	{
		if (parent == null) return;

		// Walks from the last child down. Destroy is deferred to the end of the frame, so the
		// children stay counted during the loop.
		for (int i = parent.childCount - 1; i >= 0; --i)
		{
			Object.Destroy(parent.GetChild(i).gameObject);
		}
	}
}
