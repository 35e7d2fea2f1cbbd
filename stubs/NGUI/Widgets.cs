// Stand-in for NGUI's drawing side: UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth = 0;

	public override float alpha
	{
		get { return color.a; }
		set { if (color.a != value) { color.a = value; MarkAsChanged(); } }
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
	public bool isVisible { get { return color.a > 0.001f && NGUITools.GetActive(this); } }
	public virtual Texture mainTexture { get { return null; } set { } }

	public int changeCount { get; private set; }
	public virtual void MarkAsChanged() { changeCount++; }

	public void SetDimensions(int w, int h)
	{
		if (width == w && height == h) return;
		width = w;
		height = h;
		MarkAsChanged();
	}

	/// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	public Effect effectStyle = Effect.None;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText == v) return;
			mText = v;
			MarkAsChanged();
		}
	}

	public int fontSize { get { return mFontSize; } set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); } } }
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }
	public Type type { get { return mType; } set { mType = value; } }
	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public float finalAlpha
	{
		get
		{
			UIPanel parent = transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent.gameObject) : null;
			return parent != null ? parent.finalAlpha * mAlpha : mAlpha;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; list.Sort(CompareFunc); } }
	}

	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// The clip region in the panel's space with the offset applied; without clipping, the screen.
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				Vector2 size = GetViewSize();
				return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		Vector2 screen = NGUITools.screenSize;
		float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
		return new Vector2(screen.x * adj, screen.y * adj);
	}

	public static int CompareFunc(UIPanel a, UIPanel b)
	{
		if (ReferenceEquals(a, b)) return 0;
		if (a.mDepth != b.mDepth) return a.mDepth < b.mDepth ? -1 : 1;
		return a.GetInstanceID().CompareTo(b.GetInstanceID());
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		list.Sort(CompareFunc);
	}

	protected virtual void OnDisable() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
	public enum Constraint { Fit, Fill, FitWidth, FitHeight }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;
	public bool shrinkPortraitUI = false;

	public Constraint constraint
	{
		get
		{
			if (fitWidth) return fitHeight ? Constraint.Fit : Constraint.FitWidth;
			return fitHeight ? Constraint.FitHeight : Constraint.Fill;
		}
	}

	public Scaling activeScaling
	{
		get
		{
			if (scalingStyle != Scaling.ConstrainedOnMobiles) return scalingStyle;
			RuntimePlatform p = Application.platform;
			return (p == RuntimePlatform.Android || p == RuntimePlatform.IPhonePlayer) ? Scaling.Constrained : Scaling.Flexible;
		}
	}

	public int activeHeight
	{
		get
		{
			Vector2 screen = NGUITools.screenSize;
			float aspect = screen.x / screen.y;
			if (activeScaling == Scaling.Flexible)
			{
				if (screen.y < minimumHeight) { screen.y = minimumHeight; screen.x = screen.y * aspect; }
				else if (screen.y > maximumHeight) { screen.y = maximumHeight; screen.x = screen.y * aspect; }
				return Mathf.RoundToInt((shrinkPortraitUI && screen.y > screen.x) ? screen.y / aspect : screen.y);
			}
			float initialAspect = (float)manualWidth / manualHeight;
			switch (constraint)
			{
				case Constraint.FitWidth: return Mathf.RoundToInt(manualWidth / aspect);
				case Constraint.Fit: return initialAspect > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
				case Constraint.Fill: return initialAspect < aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			}
			return manualHeight;
		}
	}

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Mathf.RoundToInt(NGUITools.screenSize.y)); } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (activeScaling == Scaling.Constrained) return (float)activeHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	protected virtual void Awake() { UpdateScale(); }
	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void Start() { UpdateScale(); }
	protected virtual void Update() { UpdateScale(); }

	/// Like NGUI, the root is scaled so that activeHeight pixels span 2 world units.
	public void UpdateScale()
	{
		int h = activeHeight;
		if (h <= 0) return;
		float size = 2f / h;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}
