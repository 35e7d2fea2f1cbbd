// Stand-in for NGUI's drawing side: UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	/// <summary>
	/// Width and height are plain fields here and take any value; NGUI's setters raise a size below
	/// the widget's minimum to that minimum.
	/// </summary>
	public int width = 100;
	public int height = 100;
	public int depth = 0;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	// Corners in the widget's own space (centre pivot): bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			float x0 = -0.5f * width, y0 = -0.5f * height, x1 = x0 + width, y1 = y0 + height;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIDrawCall : MonoBehaviour
{
	/// <summary>
	/// Only two of NGUI's clipping modes exist here, with NGUI's numbers; NGUI also has
	/// texture-mask and constrain-only modes.
	/// </summary>
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth = 0;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None)
			{
				float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
				return new Vector4(clipOffset.x, clipOffset.y, Screen.width * adj, Screen.height * adj);
			}
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}
}

// Like NGUI's flexible root: the root is scaled so that the screen height, kept between
// minimumHeight and maximumHeight, spans 2 world units.
public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public float pixelSizeAdjustment
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (height < minimumHeight) return (float)minimumHeight / height;
			if (height > maximumHeight) return (float)maximumHeight / height;
			return 1f;
		}
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	protected virtual void Awake() { UpdateScale(); }
	protected virtual void Start() { UpdateScale(); }
	protected virtual void Update() { UpdateScale(); }

	void UpdateScale()
	{
		int h = Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		if (h <= 0) return;
		float size = 2f / h;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}
