// Stand-in for NGUI's input widgets: UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput, UICamera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static Vector3 lastEventPosition;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	/// The first enabled UICamera, used as the sender of console clicks.
	public static UICamera first
	{
		get
		{
			foreach (UICamera c in list) if (c != null && c.enabled) return c;
			return null;
		}
	}
}

public class UIButton : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	State mState = State.Normal;
	Color mDefaultColor = Color.white;
	bool mInitDone;

	public State state { get { return mState; } set { SetState(value, false); } }

	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor();
		}
	}

	/// Clicks run only while enabled; like NGUI, the collider (when there is one) carries the state.
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				foreach (UIButton b in GetComponents<UIButton>()) b.SetState(value ? State.Normal : State.Disabled, false);
			}
			else enabled = value;
		}
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	protected virtual void OnEnable()
	{
		if (!mInitDone) OnInit();
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && mState != State.Disabled) SetState(State.Normal, true);
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState == state) return;
		mState = state;
		ApplyColor();
	}

	void ApplyColor()
	{
		if (tweenTarget == null) return;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w == null) return;
		switch (mState)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefaultColor; break;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool instantTween = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public delegate bool Validate(bool choice);
	public Validate validator;

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value, true);
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	public bool isColliderEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
	}

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in list)
			if (t != null && t.group == group && t.mIsActive) return t;
		return null;
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	/// Like NGUI: Start applies startsActive through Set, so onChange runs once here.
	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, true);
	}

	protected virtual void OnClick()
	{
		if (enabled && isColliderEnabled) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (validator != null && !validator(state)) return;
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax; )
			{
				UIToggle t = list[i];
				if (t != this && t != null && t.group == group) t.Set(false, true);
				if (list.Count != imax) { imax = list.Count; i = 0; }
				else ++i;
			}
		}

		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		if (notify && current == null)
		{
			UIToggle before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public Transform thumb;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	public float alpha
	{
		get
		{
			if (foregroundWidget != null) return foregroundWidget.alpha;
			return backgroundWidget != null ? backgroundWidget.alpha : 1f;
		}
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}

	protected void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (notify && before != value && NGUITools.GetActive(this))
		{
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
		ForceUpdate();
	}

	protected virtual void Start() { ForceUpdate(); }

	public virtual void ForceUpdate()
	{
		UISprite sprite = foregroundWidget as UISprite;
		if (sprite != null && sprite.type == UISprite.Type.Filled) sprite.fillAmount = value;
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { float v = Mathf.Clamp01(value); if (mSize != v) { mSize = v; ForceUpdate(); } }
	}
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public KeyboardType keyboardType = KeyboardType.Default;
	public int characterLimit = 0;
	public string savedAs;
	public string defaultText;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	public bool isSelected { get { return UICamera.selectedObject == gameObject; } }

	protected virtual void Start()
	{
		if (defaultText == null && label != null) defaultText = label.text;
		UpdateLabel();
	}

	protected void ExecuteOnChange()
	{
		if (current != null || !NGUITools.GetActive(this) || !EventDelegate.IsValid(onChange)) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	public void Submit()
	{
		if (!NGUITools.GetActive(this) || current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}

	public void RemoveFocus() { if (isSelected) UICamera.selectedObject = null; }

	public void UpdateLabel()
	{
		if (label == null) return;
		string v = value;
		if (v.Length == 0) label.text = defaultText ?? "";
		else label.text = inputType == InputType.Password ? new string('*', v.Length) : v;
	}
}
