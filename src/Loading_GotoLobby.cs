/*
 * Loads the Lobby scene using the same three-phase progress bar as the GamePlay loader. The bar
 * fills on a timer to startProgressValue, waits until Unity reports 0.9, then fills on a timer to
 * full before activation. Update copies currentValue to the bar each frame. The coroutine logs
 * once per frame in both waiting phases.
 */
using UnityEngine;
using System.Collections;

public class Loading_GotoLobby : MonoBehaviour
{
    public UIProgressBar loadingProgressBar;

    private AsyncOperation async;
    private float addTime;
    private float currentValue;
    private float lastProgressValue;
    public float startWaitTime = 3f;
    public float lastWaitTime = 1f;
    public float startProgressValue = 0.7f;


    // 시작 시, 바로 로비로 들어가는 로딩에 대한 설정임. 
    void Start()
    {
        lastProgressValue = 1f - startProgressValue;
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        Debug.Log("[Loading] Loading Lobby Scene");

        async = ResourcesManager.LoadLevelAsync("Lobby");
        // Keeps progress stopped at 0.9 and the scene unswitched until activation is allowed at
        // the end.
        async.allowSceneActivation = false;

        SetLoadingProgressBar(0);

        // With the defaults, 1.5 s in gives 0.7 * 0.5 = 0.35. A load already at 0.9 ends this
        // phase at once.
        while (addTime < startWaitTime)
        {
            addTime += Time.deltaTime;
            currentValue = startProgressValue * (addTime / startWaitTime);
            if (async.progress >= 0.9f)
            {
                addTime = startWaitTime;
                currentValue = startProgressValue;
            }

            Debug.Log("[Loading] Waiting progress");

            yield return null;
        }

        while (async.progress < 0.9f)
        {
            Debug.Log("[Loading] Waiting asyncProgress");

            yield return null;
        }

        addTime = 0.0f;
        // With the defaults, 0.5 s in gives 0.7 + 0.3 * 0.5 = 0.85.
        while (addTime < lastWaitTime)
        {
            addTime += Time.deltaTime;
            currentValue = startProgressValue + lastProgressValue * (addTime / lastWaitTime);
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
