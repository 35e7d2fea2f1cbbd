// Stand-in for NGUI's layout: UIGrid and UIScrollView.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// The grid lays out once and turns itself off; enabling it again lays out again.
	void Start() { Reposition(); enabled = false; }
	void Update() { Reposition(); enabled = false; }

	/// <summary>
	/// Children keep hierarchy order with no sorting and no pivot offset, unlike NGUI's UIGrid,
	/// which can sort them and align them to its pivot.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null && t.gameObject.activeSelf) list.Add(t);
		}

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	UIPanel mPanel;
	bool mHasStart;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	void Awake() { RememberStart(); }

	void RememberStart()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	bool GetContentBounds(out Vector3 min, out Vector3 max)
	{
		min = max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(c));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		return any;
	}

	/// <summary>
	/// The y amount and updateScrollbars are ignored and only the x axis moves, unlike NGUI, which
	/// positions both axes and can update its scroll bars.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Vector3 bmin, bmax;
		if (!GetContentBounds(out bmin, out bmax) || bmin.x == bmax.x || bmin.y == bmax.y) return;

		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float left = bmin.x + hx, right = bmax.x - hx;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
		}
		float ox = Mathf.Lerp(left, right, x);
		Move(new Vector3(clip.x - ox, 0f, 0f));
	}

	// Like NGUI: the panel's object moves and its clip offset moves the other way.
	void Move(Vector3 relative)
	{
		RememberStart();
		transform.localPosition += relative;
		if (panel != null)
		{
			panel.clipOffset.x -= relative.x;
			panel.clipOffset.y -= relative.y;
		}
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		Vector3 bmin, bmax;
		if (panel != null && GetContentBounds(out bmin, out bmax) && bmin.x != bmax.x && bmin.y != bmax.y)
		{
			SetDragAmount(0f, 0f, false);
			SetDragAmount(0f, 0f, false);
			return;
		}
		RememberStart();
		transform.localPosition = mStartPosition;
		if (panel != null) panel.clipOffset = mStartClipOffset;
	}
}
