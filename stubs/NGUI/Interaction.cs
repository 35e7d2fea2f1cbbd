// Stand-in for NGUI's input widgets: UIButton, UIToggle, UIProgressBar, UISlider, UIInput, UICamera.
using System.Collections.Generic;
using UnityEngine;

// Marks the UI camera; the console's tap command stands in for its clicks.
public class UICamera : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Clicks run only while enabled; like NGUI, the collider (when there is one) carries the state.
	public bool isEnabled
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
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	void OnClick()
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
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value, true);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// Like NGUI: Start applies startsActive through Set, so onChange runs once here.
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, true);
	}

	void OnClick()
	{
		Collider c = GetComponent<Collider>();
		if (enabled && (c == null || c.enabled)) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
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

		if (notify && current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

/// <summary>
/// Only the clamped value is stored and onChange run. No foreground widget is resized or drawn,
/// unlike NGUI's UIProgressBar, which updates its fill.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (NGUITools.GetActive(this)) EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// Empty here, with no thumb and no dragging, unlike NGUI's UISlider, which sets its value from
/// drag input.
/// </summary>
public class UISlider : UIProgressBar
{
}

/// <summary>
/// No keyboard entry or submit happens; only setting value changes the text, unlike NGUI's UIInput.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string defaultText;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			if (current != null || !NGUITools.GetActive(this) || !EventDelegate.IsValid(onChange)) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	void Start()
	{
		if (defaultText == null && label != null) defaultText = label.text;
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null) return;
		string v = value;
		label.text = v.Length == 0 ? defaultText ?? "" : v;
	}
}
