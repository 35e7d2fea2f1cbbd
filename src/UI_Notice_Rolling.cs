/*
 * Shows rolling notice texts one at a time across a clipped strip that survives scene loads. The
 * static sAddNotice creates the prefab on first use and forwards text to its component. AddNotice
 * starts a panel at once when idle, or queues the text. The array's panels are used in turn, and
 * each reports back through OnEvent, which starts the next queued text or fades the strip out.
 * Update moves the main panel's alpha toward the target every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Notice_Rolling : MonoBehaviour {
	public float	movingSpeed = 1;
	private static UI_Notice_Rolling			noticeRolling;
	private static GameObject						noticeObject = null;

	public UIPanel	clippingPanel;
	public UIPanel	mainPanel;
	public float	startPosition;
	public float	endPosition;
	public float	startEndAdjustPosition;
	public UI_NotificationsPanel[]	panel;

	private List<string>	noticeTextList = new List<string>();
	private float			currentAlpha;
	private float			targetAlpha;
	private bool			showing;
	private int				currentPanel;

	//--------------------------------------------------------
	// static member function
	static public void sAddNotice(string notice)
	{
		if (noticeObject == null) {
			noticeObject = ResourcesManager.Instantiate("UI/UI_Notice_Rolling");
		}

		if (noticeObject != null) {
			if (noticeRolling == null) {
				noticeRolling = noticeObject.GetComponent<UI_Notice_Rolling> ();
			}
			if(noticeRolling != null)
			{
				noticeRolling.AddNotice(notice);
			}
		}

	}
	//----------------------------------------------
	void Awake () {
		DontDestroyOnLoad(gameObject);
		Vector2 pos	= NguiHelper.GetAbsPosition(transform);
		// Start and end are the right and left edges of the clip region in absolute x, pushed
		// outward by the adjust value. For example, pos.x 0, clip x 0, width 400 and adjust 20
		// give start 220 and end -220.
		startPosition	= pos.x + clippingPanel.baseClipRegion.x + clippingPanel.baseClipRegion.z*0.5f + startEndAdjustPosition;
		endPosition		= pos.x + clippingPanel.baseClipRegion.x - clippingPanel.baseClipRegion.z*0.5f - startEndAdjustPosition;

		for(int i=0; i<panel.Length; ++i)
		{
			if (null != panel[i])
			{
				UnityHelper.SetActive(panel[i], false);
			}
		}

		if (null != mainPanel)
		{
			mainPanel.alpha	= 0;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable()
	{
		targetAlpha	= 1;
	}

	// Update is called once per frame
	void Update () 
	{
		if (null != mainPanel)
		{
			float diff	= targetAlpha - mainPanel.alpha;
			// Alpha moves one deltaTime step per frame toward targetAlpha, so a fade between 0 and
			// 1 takes about one second.
			mainPanel.alpha	+= (diff > 0) ? Time.deltaTime : -Time.deltaTime;
		}
	}

	public void AddNotice (string text)
	{
		// Text starts directly only when nothing is showing and nothing is waiting; otherwise it
		// waits for OnEvent.
		if (!showing && noticeTextList.Count == 0)
		{
			StartNotice(text);
			return;
		}

		noticeTextList.Add(text);
	}

	private void StartNotice(string text)
	{
		showing		= true;
		targetAlpha	= 1;
		UnityHelper.SetActive(panel[currentPanel], true);
		// Post-increment uses the current panel and advances the index, and the wrap to zero
		// cycles the panels round-robin.
		panel[currentPanel++].Start(text, movingSpeed, startPosition, endPosition, OnEvent);
		if (currentPanel >= panel.Length) currentPanel = 0;
	}

	private void OnEvent(UI_NotificationsPanel.eEvent evt)
	{
		if (noticeTextList.Count > 0)
		{
			// The most recently queued text is taken first, so waiting notices show in reverse
			// order of arrival.
			string text	= noticeTextList[noticeTextList.Count-1];
			noticeTextList.RemoveAt(noticeTextList.Count-1);
			StartNotice(text);
			return;
		}

		// With nothing left, the strip fades out and the next AddNotice starts immediately.
		targetAlpha	= 0;
		showing		= false;
	}
}
