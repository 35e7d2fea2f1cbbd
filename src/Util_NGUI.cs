/*
 * Helpers for NGUI labels, buttons, click lists, scroll views and textures; each does nothing on a
 * null widget or list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI 위젯 처리 모음 (null 체크 포함).
/// </summary>
public static class Util_NGUI
{
	public static void Label_SetText(UILabel label, string text, params object[] args)
	{
		if (label == null) return;

		// Formats only when arguments are given, so a text with braces and no arguments is written
		// as it is. With arguments, a malformed format string makes string.Format throw
		// FormatException.
		label.text = (args != null && args.Length > 0) ? string.Format(text, args) : text;
	}

	public static void Button_SetEnable(UIButton button, bool enable)
	{
		if (button != null)
		{
			button.isEnabled = enable;
		}
	}

	// 버튼을 보이게 둔 채 콜라이더까지 꺼서 눌리지 않게 합니다.
	public static void Button_SetEnableWithCollider(UIButton button, bool enable)
	{
		if (button == null) return;

		button.isEnabled = enable;
		Collider collider = button.GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = enable;
		}
	}

	public static void EventDelegate_Set(MonoBehaviour target, List<EventDelegate> list, string methodName)
	{
		if (list != null)
		{
			// Set replaces the whole list, so any earlier handlers on the button are dropped.
			EventDelegate.Set(list, new EventDelegate(target, methodName));
		}
	}

	public static void EventDelegate_Set(MonoBehaviour target, UIButton button, string methodName)
	{
		if (button != null)
		{
			EventDelegate_Set(target, button.onClick, methodName);
		}
	}

	public static void SetScrollBar(UIScrollView scrollView, float value)
	{
		if (scrollView != null)
		{
			// The value is passed as the vertical drag amount, and the horizontal amount is fixed
			// at zero.
			scrollView.SetDragAmount(0f, value, false);
		}
	}

	public static void SetTexture(UITexture texture, string path)
	{
		if (texture != null)
		{
			texture.mainTexture = Resources.Load<Texture2D>(path);
		}
	}

	/// <summary>
	/// UIRoot 기준 화면 크기 (NGUI 좌표 단위).
	/// </summary>
	public static Vector2 CurrentScreenSize(UIRoot root)
	{
		// Without a root the adjustment is 1, so the result is the raw pixel size. For example,
		// 1920×1080 with an adjustment of 0.5 gives 960×540.
		float adjustment = (root != null) ? root.pixelSizeAdjustment : 1f;
		return new Vector2(Screen.width * adjustment, Screen.height * adjustment);
	}

	public static string GetUIIconName(Delta.Protocol.eMailType type)
	{
		// Built from the enum member's name, so renaming an eMailType member changes the sprite
		// name expected.
		return "Icon_" + type;
	}

	// 버튼에 붙은 효과음을 재생합니다.
	public static void SoundPlayToUIButton(UIButton button)
	{
		if (button == null) return;

		kSoundPlayer soundPlayer = button.GetComponent<kSoundPlayer>();
		if (soundPlayer != null)
		{
			soundPlayer.PlaySound();
		}
	}
}
