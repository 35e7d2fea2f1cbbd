// Stand-in for NGUI's layout: UIGrid and UIScrollView.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	/// Like NGUI: setting it makes the grid lay out its children on its next Update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	/// The grid lays out once and turns itself off; enabling it again lays out again.
	protected virtual void Update()
	{
		Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
			else if (onCustomSort != null) list.Sort(onCustomSort);
			else Sort(list);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }
	protected virtual void Sort(List<Transform> list) { }

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		ResetPosition(list);
		if (onReposition != null) onReposition();
	}

	protected void ResetPosition(List<Transform> list)
	{
		mReposition = false;
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			t.localPosition = pos;

			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}

		if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal)
		{
			fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
		}
		else
		{
			fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
			fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
		}
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
	public delegate void OnDragNotification();

	public static List<UIScrollView> list = new List<UIScrollView>();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;
	bool mIgnoreCallbacks;
	bool mHasStart;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	protected virtual void Awake() { RememberStart(); }

	void RememberStart()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	/// The content's bounds in this object's space, from the active widgets under it (min, max).
	public bool GetContentBounds(out Vector3 min, out Vector3 max)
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

	/// Moves the content so that x (0 = left edge, 1 = right) and y (0 = top, 1 = bottom) are in view.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Vector3 bmin, bmax;
		if (!GetContentBounds(out bmin, out bmax) || bmin.x == bmax.x || bmin.y == bmax.y) return;

		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = bmin.x + hx, right = bmax.x - hx, bottom = bmin.y + hy, top = bmax.y - hy;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
			bottom -= panel.clipSoftness.y;
			top += panel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		Vector3 rel = new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f);
		Move(rel);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// Like NGUI: the panel's object moves and its clip offset moves the other way.
	public virtual void MoveRelative(Vector3 relative)
	{
		Move(relative);
		UpdateScrollbars(false);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Transform parent = transform.parent;
		Vector3 a = parent != null ? parent.InverseTransformPoint(absolute) : absolute;
		Vector3 b = parent != null ? parent.InverseTransformPoint(Vector3.zero) : Vector3.zero;
		MoveRelative(a - b);
	}

	void Move(Vector3 relative)
	{
		RememberStart();
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	/// Puts the content back to its start: its top-left (contentPivot) at the view's top-left.
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		Vector3 bmin, bmax;
		if (panel != null && GetContentBounds(out bmin, out bmax) && bmin.x != bmax.x && bmin.y != bmax.y)
		{
			Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
			SetDragAmount(pv.x, 1f - pv.y, false);
			SetDragAmount(pv.x, 1f - pv.y, true);
			return;
		}
		RememberStart();
		transform.localPosition = mStartPosition;
		if (panel != null) panel.clipOffset = mStartClipOffset;
		UpdateScrollbars(false);
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Vector3 bmin, bmax;
		if (!GetContentBounds(out bmin, out bmax)) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		mIgnoreCallbacks = true;
		try
		{
			if (horizontalScrollBar != null && bmax.x > bmin.x)
				SetBar(horizontalScrollBar, (clip.x - hx) - bmin.x, bmax.x - (clip.x + hx), bmax.x - bmin.x, clip.z, false);
			if (verticalScrollBar != null && bmax.y > bmin.y)
				SetBar(verticalScrollBar, (clip.y - hy) - bmin.y, bmax.y - (clip.y + hy), bmax.y - bmin.y, clip.w, true);
		}
		finally { mIgnoreCallbacks = false; }
	}

	static void SetBar(UIProgressBar bar, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		UIScrollBar sb = bar as UIScrollBar;
		if (viewSize >= contentSize)
		{
			bar.value = 0f;
			if (sb != null) sb.barSize = 1f;
			return;
		}
		contentMin = Mathf.Clamp01(contentMin / contentSize);
		contentMax = Mathf.Clamp01(contentMax / contentSize);
		float padding = contentMin + contentMax;
		bar.value = inverted ? (padding > 0.001f ? 1f - contentMin / padding : 0f) : (padding > 0.001f ? contentMin / padding : 1f);
		if (sb != null) sb.barSize = 1f - padding;
	}

	public void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		try
		{
			float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
			float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
			SetDragAmount(x, y, false);
		}
		finally { mIgnoreCallbacks = false; }
	}
}
