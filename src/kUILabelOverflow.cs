using UnityEngine;

// 칸보다 긴 글은 maxLength 글자에서 잘라 "..." 을 붙입니다.
public class kUILabelOverflow : MonoBehaviour
{
	public UILabel label;
	public int maxLength = 10;

	public void SetShrinkText(string text)
	{
		text = text ?? string.Empty;
		Util_NGUI.Label_SetText(label, (text.Length > maxLength) ? text.Substring(0, maxLength) + "..." : text);
	}

	public void SetDefaultText(string text)
	{
		Util_NGUI.Label_SetText(label, text);
	}
}
