// Stand-in for NGUI's UICamera clicks on the console: the `tap` command and the `show` describer.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class UIConsoleCommands
{
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		Host.RegisterCommand("tap", "tap <object path>: click the object as NGUI's camera would", Tap);
		Host.AddDescriber(Describe);
	}

	static void Tap(string[] args)
	{
		if (args == null || args.Length == 0) { Host.Print("usage: tap <object path>"); return; }
		string path = string.Join(" ", args);
		GameObject target = Host.FindByPath(path);
		if (target == null || !target.activeInHierarchy) { Host.Print("no active object " + path); return; }
		Host.Print(Click(target));
	}

	static string Click(GameObject target)
	{
		Collider own = target.GetComponent<Collider>();
		if (own != null && !own.enabled) return "not clickable " + NGUITools.GetHierarchy(target);

		GameObject hit = FindHit(target);
		hit.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		string hitPath = NGUITools.GetHierarchy(hit);
		return hit == target ? "tapped " + hitPath : "blocked by " + hitPath;
	}

	// The object a click at target's position reaches: every active, enabled box collider whose
	// box covers the point (x and y) competes with target; highest panel depth, then widget depth,
	// then the latest in scene order wins. Target itself, when it has no collider, wins ties.
	static GameObject FindHit(GameObject target)
	{
		Vector3 p = target.transform.position;
		GameObject best = null;
		int bestPanel = 0, bestWidget = 0, bestOrder = 0;
		bool targetListed = false;

		BoxCollider[] colliders = Object.FindObjectsOfType<BoxCollider>();
		for (int i = 0; i <= colliders.Length; ++i)
		{
			GameObject go;
			int order = i;
			if (i < colliders.Length)
			{
				BoxCollider box = colliders[i];
				if (box == null || !box.enabled || !box.gameObject.activeInHierarchy) continue;
				go = box.gameObject;
				if (go == target) targetListed = true;
				else if (!Contains(box, p)) continue;
			}
			else if (targetListed) break;
			else { go = target; order = int.MaxValue; }

			int pd = PanelDepth(go), wd = WidgetDepth(go);
			if (best == null || pd > bestPanel || (pd == bestPanel && (wd > bestWidget || (wd == bestWidget && order >= bestOrder))))
			{
				best = go; bestPanel = pd; bestWidget = wd; bestOrder = order;
			}
		}
		return best;
	}

	static bool Contains(BoxCollider box, Vector3 p)
	{
		Transform t = box.transform;
		Vector3 s = t.lossyScale;
		Vector3 c = t.position + Vector3.Scale(box.center, s);
		Vector3 half = Vector3.Scale(box.size, s) * 0.5f;
		float hx = Mathf.Abs(half.x), hy = Mathf.Abs(half.y);
		return p.x >= c.x - hx && p.x <= c.x + hx && p.y >= c.y - hy && p.y <= c.y + hy;
	}

	static int PanelDepth(GameObject go)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
		return panel != null ? panel.depth : 0;
	}

	static int WidgetDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		return w != null ? w.depth : 0;
	}

	static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) parts.Add("label: " + label.text);
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) parts.Add(button.isEnabled ? "button" : "button disabled");
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) parts.Add(toggle.value ? "toggle on" : "toggle off");
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) parts.Add("value " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) parts.Add("input: " + input.value);
		return parts.Count > 0 ? string.Join(", ", parts) : null;
	}
}
