using UnityEngine;


/// <summary>
/// 게임 초기시 로딩 후 출력하는 코멘트
/// </summary>
public class UI_LoadingCheck : MonoBehaviour
{
	/// <summary>
	/// 코멘트 출력 타입
	/// </summary>
	public enum eCommentType
	{
		/// <summary>
		/// Values are message ids passed to TableManager.GetLanguageString, except the four
		/// Kakao/contract entries, which SetCommentType redirects to message 103003.
		/// </summary>
		Kakao_Auth				= 20005,
		Kakao_LocalUser			= 20006,
		Game_Auth				= 20007,
		/// <summary>
		/// Game_Auth and Game_Login share 20007, so they are the same enum value and compare equal
		/// in a switch or ==.
		/// </summary>
		Game_Login				= 20007,
		Game_CreateAccount		= 20008,
		Game_ItemInfo			= 20009,
		TouchToStart			= 20010,
		UseContractCheck		= 20012,
		UseKakaoLogin			= 20013,
		KakaoGameInfo			= 20014,
		Game_ShopInfo			= 20021,

		/// <summary>
		/// PatchData_Check sits outside the 20000 block but is looked up the same way as every
		/// other entry.
		/// </summary>
		PatchData_Check			= 19003,

		///////////// NGMAIN Patch value////////////
		Patch_Type1				= 1,
		/// <summary>
		/// All three Patch_Type entries equal 1, so they are interchangeable values of this enum.
		/// </summary>
		Patch_Type2				= 1,
		Patch_Type3				= 1
		//////////////////////////////////////////
	}

    public GameObject circle;
	public GameObject gotoLobbyButton;
	public UILabel commentText;
	public UILabel progressBarText;
	public UITweener tweenEffect;
    public BoxCollider buttonBoxCollider;
	public UISlider progressBar;
	
	// 현재 실행중인 로딩 타입
	private eCommentType	currentCommentType;
	/// <summary>
	/// Kept with currentCommentType so a language change can redraw the same comment with the same
	/// spinner state.
	/// </summary>
	private bool			currentCircleStatus;

    void Awake()
    {
        // Starts in the waiting state: spinner on, start button hidden until ShowTouchButton is
        // called.
        UnityHelper.SetActive(circle, true);
        UnityHelper.SetActive(gotoLobbyButton, false);

		// progressBar is dereferenced without a null check here and in ShowProgressBar and
		// UpdateProgressBar, so it must be assigned.
		UnityHelper.SetActive(progressBar.gameObject, false);

		// The tween stays off until ShowTouchButton, so the button effect only plays once the
		// button is shown.
		UnityHelper.EnableMonoBehaviour(tweenEffect, false);

		if (commentText != null)
		{
			commentText.text = string.Empty;
		}
    }

	/// <summary>
	/// 프로그레스바 출력/숨김
	/// </summary>
	/// <param name="isShow"></param>
	public void ShowProgressBar(bool isShow = true)
	{
		UnityHelper.SetActive(progressBar.gameObject, isShow);
	}

	/// <summary>
	/// 프로그레서바 값을 갱신합니다
	/// </summary>
	/// <param name="progress"></param>
	public void UpdateProgressBar(float progress)
	{
		progressBar.value = progress;
	}

	/// <summary>
	/// 프로그레스바에 출력할 텍스트를 설정합니다
	/// </summary>
	/// <param name="text"></param>
	public void SetProgressBarText(string text)
	{
		if (progressBarText != null)
		{
			progressBarText.text = text;
		}
	}

    /// <summary>
    /// UI Loading 패널을 붙일 UI Root 트랜스폼을 설정합니다.
    /// </summary>
    public void SetTransformRoot(Transform root)
    {
        if (null != root)
        {
            // Re-parenting keeps the world transform, so local position and scale are reset to sit
            // at the new root's origin at unit size.
            gameObject.transform.parent = root;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;

            if (null != buttonBoxCollider)
            {
                // Offsets the collider by the negated root position so the touch area stays over
                // the same screen spot; a root at (0,50,0) gives a centre of (0,-50,0).
                buttonBoxCollider.center = root.localPosition * -1;
            }
        }
    }

	/// <summary>
	/// 로딩버튼에 함수를 등록합니다
	/// </summary>
	/// <param name="receiver"></param>
	/// <param name="functionName"></param>
	public void SetButtonFunction(MonoBehaviour receiver, string functionName = "")
	{
		if (null != gotoLobbyButton)
		{
			UIButton uiButton = gotoLobbyButton.GetComponent<UIButton>();
			if (null == uiButton)
			{
				return;
			}

			// An empty name leaves the button's existing onClick list unchanged rather than
			// clearing it.
			if (functionName.Length > 0)
			{
				Util_NGUI.EventDelegate_Set(receiver, uiButton.onClick, functionName);
			}
		}
	}

    /// <summary>
    /// 코멘트 출력
    /// </summary>
    /// <param name="type"></param>
	public void SetCommentType(eCommentType type, bool useCircle = true)
    {
        // 현재 타입을 저장해둡니다
		currentCommentType = type;
		currentCircleStatus = useCircle;

		// The enum value doubles as the message id, e.g. TouchToStart looks up 20010.
		uint msgNum = (uint)type;

		switch( type )
		{
		case eCommentType.Kakao_Auth:
		case eCommentType.Kakao_LocalUser:
		case eCommentType.UseContractCheck:
		case eCommentType.UseKakaoLogin:
			// These login-stage types all show the single message 103003 instead of their own id.
			msgNum = 103003;
			break;
		}
		
		UnityHelper.SetActive(circle, useCircle);
		Util_NGUI.Label_SetText(commentText,
			 kSingletonPersistent<TableManager>.Instance.GetLanguageString(msgNum));
    }

    /// <summary>
    /// 스타트 버튼 출력
    /// </summary>
    public void ShowTouchButton()
    {
        UnityHelper.SetActive(circle, false);
        UnityHelper.SetActive(gotoLobbyButton, true);

        UnityHelper.EnableMonoBehaviour(tweenEffect, true);
    }

	/// <summary>
	/// 인증 결과를 텍스트로 출력합니다
	/// </summary>
	/// <param name="authenticationStatus"></param>
	public void SetAuthenticationStatus(string authenticationStatus)
	{
		Util_NGUI.Label_SetText(commentText, authenticationStatus);
	}

	void OnEnable()
	{
		Globalization.onApplicationLanguageChanged += OnApplicationLanguageChanged;
	}

	void OnDisable()
	{
		Globalization.onApplicationLanguageChanged -= OnApplicationLanguageChanged;
	}

	void OnApplicationLanguageChanged(SystemLanguage applicationLanguage)
	{
		// Re-runs the last SetCommentType so the text is fetched again in the new language; text
		// set through SetAuthenticationStatus is replaced by it.
		SetCommentType(currentCommentType, currentCircleStatus);
	}
}
