// Stand-in for NGUI's helpers: NGUIMath and NGUITools.
using UnityEngine;

public static class NGUIMath
{
	// Like NGUI: the object moves to where myCam sees the viewport point at which worldCam sees worldPos.
	public static void OverlayPosition(this Transform trans, Vector3 worldPos, Camera worldCam, Camera myCam)
	{
		worldPos = worldCam.WorldToViewportPoint(worldPos);
		worldPos = myCam.ViewportToWorldPoint(worldPos);
		Transform parent = trans.parent;
		Vector3 local = parent != null ? parent.InverseTransformPoint(worldPos) : worldPos;
		// The viewport z is the distance from worldCam, meaningless here: the overlay keeps its own z.
		local.z = trans.localPosition.z;
		trans.localPosition = local;
	}
}

public static class NGUITools
{
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static string GetHierarchy(GameObject go)
	{
		if (go == null) return "";
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
