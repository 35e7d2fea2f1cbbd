using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이벤트 아이디(Global.EvMan_*)로 등록한 핸들러에 이벤트를 전달합니다.
/// </summary>
public class EventMan : kSingletonPersistent<EventMan>
{
	public delegate void EVENT(Object param, Object param2);
	public delegate void EVENT_STRING(string param);

	// 문자열 이벤트 (예: 유저 간략 정보가 도착한 유저 아이디)
	public EVENT_STRING eventString_Delegate;

	private readonly Dictionary<int, EVENT> events = new Dictionary<int, EVENT>();

	public static void sAddEvent(int eventId, EVENT handler)
	{
		EventMan man = Instance;
		EVENT current;
		man.events.TryGetValue(eventId, out current);
		man.events[eventId] = current + handler;
	}

	public static void sRemoveEvent(int eventId, EVENT handler)
	{
		// 종료 중에는 EventMan 이 먼저 사라질 수 있습니다.
		if (!HasInstance()) return;

		EventMan man = Instance;
		EVENT current;
		if (man.events.TryGetValue(eventId, out current))
		{
			man.events[eventId] = current - handler;
		}
	}

	public static void sSendEvent(int eventId, Object param = null, Object param2 = null)
	{
		EVENT handler;
		if (Instance.events.TryGetValue(eventId, out handler) && handler != null)
		{
			handler(param, param2);
		}
	}

	public static void sSendEvent(string param)
	{
		if (Instance.eventString_Delegate != null)
		{
			Instance.eventString_Delegate(param);
		}
	}
}
