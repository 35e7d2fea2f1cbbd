using UnityEngine;

/// <summary>
/// 이용 약관 동의 팝업. 동의 버튼을 누르면 Init 에 받은 콜백을 한 번 부릅니다.
/// </summary>
public class UI_ContractPopup : MonoBehaviour
{
	public delegate void CheckFinishDelegate();

	public UISprite bgSprite;

	CheckFinishDelegate checkFinish;

	// 팝업을 붙일 루트의 원점에 원래 크기로 둡니다.
	public void SetTransformRoot(Transform root)
	{
		if (null != root)
		{
			transform.parent = root;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
		}
	}

	public void Init(CheckFinishDelegate checkFinish)
	{
		this.checkFinish = checkFinish;
	}

	// 동의 버튼
	public void OnClickAgree()
	{
		CheckFinishDelegate finish = checkFinish;
		checkFinish = null;

		if (null != finish)
		{
			finish();
		}
	}
}
