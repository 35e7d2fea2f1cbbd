/*
 * Loads the GamePlay scene in the background while a progress bar follows a timed curve, and holds
 * scene activation until the bar is full. LoadNextScene updates currentValue, and Update copies it
 * to the bar each frame. When the selected stage's data has Type 2, Awake loads the
 * "Texture/LoadingContest" background and hides the tip panel.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    public UIPanel fishingTipPanel;
    public UITexture bgTexture;
    public UIProgressBar loadingProgressBar;

    private AsyncOperation async;
    private float addTime;
    private float currentValue;
    private float lastProgressValue;
    public float startWaitTime = 3f;
    public float lastWaitTime = 1f;
    public float startProgressValue = 0.7f;

    private void Awake()
    {
        Table.delta_T_Stage.Data stageData = kSingletonPersistent<TableManager>.Instance.fishStage.GetData((uint)Global.selectedStateTableId);
        if (stageData != null && stageData.Type == 2)
        {
            Texture2D texture = Resources.Load<Texture2D>("Texture/LoadingContest");
            if (texture != null && bgTexture != null)
            {
                bgTexture.mainTexture = texture;
            }

            if (fishingTipPanel != null)
            {
                UnityHelper.SetActive(fishingTipPanel.gameObject, false);
            }
        }
    }

    void Start()
    {
        // Share of the bar kept for the final phase. With the default 0.7 this is 0.3.
        lastProgressValue = 1f - startProgressValue;
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        Debug.Log("[Loading] Loading GamePlay Scene");
        
        async = ResourcesManager.LoadLevelAsync("GamePlay");
        // Holding activation stops Unity's reported progress at 0.9 until allowSceneActivation is
        // set true.
        async.allowSceneActivation = false;

        SetLoadingProgressBar(0);

        // The first phase fills from 0 to startProgressValue over startWaitTime. With the
        // defaults, 1.5 s in gives 0.7 * 0.5 = 0.35. If loading already reports 0.9, the phase
        // ends at once with the bar at startProgressValue.
        while (addTime < startWaitTime)
        {
            addTime += Time.deltaTime;
            currentValue = startProgressValue * (addTime / startWaitTime);
            if (async.progress >= 0.9f)
            {
                addTime = startWaitTime;
                currentValue = startProgressValue;
            }
            yield return null;
        }

        // Holds the bar where it is until loading reaches 0.9.
        while (async.progress < 0.9f)
        {
            yield return null;
        }

        addTime = 0.0f;
        // The final phase fills the rest over lastWaitTime. With the defaults, 0.5 s in gives 0.7
        // + 0.3 * 0.5 = 0.85.
        while (addTime < lastWaitTime)
        {
            addTime += Time.deltaTime;
            currentValue = startProgressValue + (lastProgressValue * (addTime / lastWaitTime));
            yield return null;
        }

        Debug.Log("[Loading] Scene Activation");
        async.allowSceneActivation = true;
    }

    void Update()
    {
        if (async != null)
        {
            SetLoadingProgressBar(currentValue);
        }
    }

    void SetLoadingProgressBar(float value)
    {
        if (null != loadingProgressBar)
        {
            loadingProgressBar.value = value;
        }
    }
}
