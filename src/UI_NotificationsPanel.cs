using System;
using UnityEngine;

// 공지 한 줄(같은 오브젝트의 UILabel)을 startX 에서 endX 까지 왼쪽으로 흘려 보내고, 다 지나가면 알립니다.
// startX, endX 는 UIRoot 기준 절대 좌표입니다.
public class UI_NotificationsPanel : MonoBehaviour
{
	public enum eEvent
	{
		Finished,
	}

	UILabel label;
	float speed;
	float endX;
	float x;
	Action<eEvent> onEvent;

	public void Start(string text, float speed, float startX, float endX, Action<eEvent> onEvent)
	{
		label = GetComponent<UILabel>();
		label.text = text;
		this.speed = speed;
		this.endX = endX;
		this.onEvent = onEvent;
		// 글의 왼쪽 끝이 startX 에서 출발합니다.
		x = startX + label.width * 0.5f;
		Move();
	}

	void Update()
	{
		if (null == onEvent)
		{
			return;
		}

		x -= speed * Time.deltaTime;
		Move();

		// 글의 오른쪽 끝이 endX 를 지나면 끝
		if (x + label.width * 0.5f <= endX)
		{
			Action<eEvent> callback = onEvent;
			onEvent = null;
			UnityHelper.SetActive(gameObject, false);
			callback(eEvent.Finished);
		}
	}

	void Move()
	{
		Vector3 pos = transform.localPosition;
		pos.x += x - NguiHelper.GetAbsPosition(transform).x;
		transform.localPosition = pos;
	}
}
