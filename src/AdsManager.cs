/*
 * Tracks a server-supplied earliest play time and today's reward count for each ad type, and uses
 * them to decide whether a rewarded Unity Ads video may be offered. GetPlayableTimes asks the
 * server for these values and stores them through UpdatePlayableTime and UpdatePlayableCount, and
 * GetPlayable reads them back. Show waits for the "rewardedVideo" placement, then fetches a user
 * tag for the type from the server, then plays the video with that tag. The caller gets true only
 * when the video finished. Awake must run before any lookup or update, because it creates both
 * dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;

using Delta.Protocol;

public class AdsManager : kSingletonPersistent<AdsManager>
{
    /// <summary>
    /// Earliest UTC time at which each type may play again. GetPlayableTimesCoroutine stores a
    /// value here only when the server sends a nonzero open time.
    /// </summary>
    private Dictionary<GetAdUserTagReq.eType, DateTime> playableTimes
    {
        get;
        set;
    }

    /// <summary>
    /// Rewards already counted today for each type, as last reported. GetPlayable compares this
    /// count against a fixed cap for the type.
    /// </summary>
    private Dictionary<GetAdUserTagReq.eType, int> playableCounts
    {
        get;
        set;
    }
    void Awake()
    {
        playableTimes = new Dictionary<GetAdUserTagReq.eType, DateTime>();
        playableCounts = new Dictionary<GetAdUserTagReq.eType, int>();
    }
    void Start()
    {
        string gameId = "YOUR_UNITY_ADS_GAME_ID";
        bool isTestMode = Global.UnityAdsTestMode;
        Advertisement.Initialize(gameId, isTestMode);
    }
    /// <summary>
    /// Returns false whenever no count is recorded for the type, because every case needs
    /// canGetPlayableCount. The caps are 10 for Cacher_Open, LandingRetry, CashCharge and
    /// TreasureBoxOpen, 15 for EcoCharge and GoldCharge, and 5 for StaminaCharge. A type with a
    /// stored time also needs that time to have passed. Example: CashCharge with count 3 and a time
    /// one minute ago gives true. The same count with a time one minute ahead gives false. A count
    /// of 10 gives false either way.
    /// </summary>
    public bool GetPlayable(GetAdUserTagReq.eType type)
    {
        bool playable = false;

        DateTime playableTime;
        bool canGetPlayableTime = TryGetPlayableTime(type, out playableTime);

        int playableCount;
        bool canGetPlayableCount = TryGetPlayableCount(type, out playableCount);

        switch (type)
        {
            // Cacher_Open and LandingRetry ignore any stored time and check only the count.
            case GetAdUserTagReq.eType.Cacher_Open:
                {
                    playable = canGetPlayableCount && playableCount < 10;
                    break;
                }
            case GetAdUserTagReq.eType.CashCharge:
                {
                    // With no stored time there is no wait, and only the count cap applies.
                    if (canGetPlayableTime == true)
                    {
                        playable = canGetPlayableTime && playableTime <= DateTime.UtcNow && canGetPlayableCount && playableCount < 10;
                    }
                    else
                    {
                        playable = canGetPlayableCount && playableCount < 10;
                    }

                    break;
                }
            case GetAdUserTagReq.eType.EcoCharge:
                {
                    if (canGetPlayableTime == true)
                    {
                        playable = canGetPlayableTime && playableTime <= DateTime.UtcNow && canGetPlayableCount && playableCount < 15;
                    }
                    else
                    {
                        playable = canGetPlayableCount && playableCount < 15;
                    }

                    break;
                }
            case GetAdUserTagReq.eType.GoldCharge:
                {
                    if (canGetPlayableTime == true)
                    {
                        playable = canGetPlayableTime && playableTime <= DateTime.UtcNow && canGetPlayableCount && playableCount < 15;
                    }
                    else
                    {
                        playable = canGetPlayableCount && playableCount < 15;
                    }

                    break;
                }
            case GetAdUserTagReq.eType.StaminaCharge:
                {
                    if (canGetPlayableTime == true)
                    {
                        playable = canGetPlayableTime && playableTime <= DateTime.UtcNow && canGetPlayableCount && playableCount < 5;
                    }
                    else
                    {
                        playable = canGetPlayableCount && playableCount < 5;
                    }

                    break;
                }
            case GetAdUserTagReq.eType.LandingRetry:
                {
                    playable = canGetPlayableCount && playableCount < 10;
                    break;
                }
            case GetAdUserTagReq.eType.TreasureBoxOpen:
                {
                    if (canGetPlayableTime == true)
                    {
                        playable = canGetPlayableTime && playableTime <= DateTime.UtcNow && canGetPlayableCount && playableCount < 10;
                    }
                    else
                    {
                        playable = canGetPlayableCount && playableCount < 10;
                    }

                    break;
                }
            // An unlisted type logs an error and leaves playable false.
            default:
                {
                    Debug.LogErrorFormat("[AdsManager] Failed to get playable by Type ({0}).", type);
                    break;
                }
        }

        return playable;
    }
    /// <summary>
    /// Overwrites any earlier count for the type. The value is stored exactly as given.
    /// </summary>
    public void UpdatePlayableCount(GetAdUserTagReq.eType type, int playableCount)
    {
        Debug.LogFormat("[AdsManager] UpdatePlayableCount (Type : {0}, Playable Count : {1})", type, playableCount);
        playableCounts[type] = playableCount;
    }
    private bool TryGetPlayableCount(GetAdUserTagReq.eType type, out int playableCount)
    {
        return playableCounts.TryGetValue(type, out playableCount);
    }
    /// <summary>
    /// Stores the time as given. GetPlayable compares it directly with DateTime.UtcNow, so it must
    /// be in UTC to give the right result.
    /// </summary>
    public void UpdatePlayableTime(GetAdUserTagReq.eType type, DateTime playableTime)
    {
        Debug.LogFormat("[AdsManager] UpdatePlayableTime (Type : {0}, Playable Time : {1})", type, playableTime);
        playableTimes[type] = playableTime;
    }
    public bool TryGetPlayableTime(GetAdUserTagReq.eType type, out DateTime playableTime)
    {
        return playableTimes.TryGetValue(type, out playableTime);
    }
    /// <summary>
    /// Runs the fetch as a coroutine on this object. The callback runs after the server reply,
    /// whether or not the request succeeded.
    /// </summary>
    public void GetPlayableTimes(Action callback)
    {
        StartCoroutine(GetPlayableTimesCoroutine(callback));
    }
    IEnumerator GetPlayableTimesCoroutine(Action callback = null)
    {
        // A failed request opens an error message box, and no loading circle is shown while
        // waiting.
        var protocol = new ServerRequest<GetAdInfoReq, GetAdInfoRes>
        {
            openErrorMsgBoxWhenReqFailed = true,
            showLoadingCircle = false
        };

        yield return protocol.Send();

        // On failure nothing is changed, and the stored values stay as they were.
        if (protocol.IsSuccess())
        {
            // A present but zero open time is skipped, so any earlier stored time for the type
            // remains and still gates GetPlayable. Counts are stored whenever present, zero
            // included.
            if(protocol.res.CashChargeOpenUTime.HasValue == true)
            {
                if(protocol.res.CashChargeOpenUTime.Value != 0)
                {
                    UpdatePlayableTime(GetAdUserTagReq.eType.CashCharge, TimeUtility.FromUnixTimeToDateTime(protocol.res.CashChargeOpenUTime.Value));
                }
            }
            if(protocol.res.CashChargeRewardTodayCount.HasValue == true)
            {
                UpdatePlayableCount(GetAdUserTagReq.eType.CashCharge, protocol.res.CashChargeRewardTodayCount.Value);
            }

            if (protocol.res.EcoChargeOpenUTime.HasValue == true)
            {
                if (protocol.res.EcoChargeOpenUTime.Value != 0)
                {
                    UpdatePlayableTime(GetAdUserTagReq.eType.EcoCharge, TimeUtility.FromUnixTimeToDateTime(protocol.res.EcoChargeOpenUTime.Value));
                }
            }
            if (protocol.res.EcoChargeRewardTodayCount.HasValue == true)
            {
                UpdatePlayableCount(GetAdUserTagReq.eType.EcoCharge, protocol.res.EcoChargeRewardTodayCount.Value);
            }

            if (protocol.res.GoldChargeOpenUTime.HasValue == true)
            {
                if (protocol.res.GoldChargeOpenUTime.Value != 0)
                {
                    UpdatePlayableTime(GetAdUserTagReq.eType.GoldCharge, TimeUtility.FromUnixTimeToDateTime(protocol.res.GoldChargeOpenUTime.Value));
                }
            }
            if (protocol.res.GoldChargeRewardTodayCount.HasValue == true)
            {
                UpdatePlayableCount(GetAdUserTagReq.eType.GoldCharge, protocol.res.GoldChargeRewardTodayCount.Value);
            }

            if (protocol.res.StaminaOpenUTime.HasValue == true)
            {
                if (protocol.res.StaminaOpenUTime.Value != 0)
                {
                    UpdatePlayableTime(GetAdUserTagReq.eType.StaminaCharge, TimeUtility.FromUnixTimeToDateTime(protocol.res.StaminaOpenUTime.Value));
                }
            }
            if (protocol.res.StaminaChargeRewardTodayCount.HasValue == true)
            {
                UpdatePlayableCount(GetAdUserTagReq.eType.StaminaCharge, protocol.res.StaminaChargeRewardTodayCount.Value);
            }

            if (protocol.res.TresureBoxOpenUTime.HasValue == true)
            {
                if (protocol.res.TresureBoxOpenUTime.Value != 0)
                {
                    UpdatePlayableTime(GetAdUserTagReq.eType.TreasureBoxOpen, TimeUtility.FromUnixTimeToDateTime(protocol.res.TresureBoxOpenUTime.Value));
                }
            }
            if (protocol.res.TresureBoxRewardTodayCount.HasValue == true)
            {
                UpdatePlayableCount(GetAdUserTagReq.eType.TreasureBoxOpen, protocol.res.TresureBoxRewardTodayCount.Value);
            }
        }

        // Runs after success or failure. The reply never fills Cacher_Open or LandingRetry, so
        // those keep whatever UpdatePlayableCount last set.
        callback.InvokeWithNullCheck();
    }
    /// <summary>
    /// Sends the enum's integer value to the server and passes the request's success flag and the
    /// returned tag to the callback.
    /// </summary>
    IEnumerator GetUserTagCoroutine(GetAdUserTagReq.eType type, Action<bool, string> callback)
    {
        var protocol = new ServerRequest<GetAdUserTagReq, GetAdUserTagRes>
        {
            openErrorMsgBoxWhenReqFailed = true,
            showLoadingCircle = false
        };

        protocol.req.Type = (int)type;

        yield return protocol.Send();

        callback.InvokeWithNullCheck(protocol.IsSuccess(), protocol.res.userTag);
    }
    /// <summary>
    /// resultCallback receives true only when the rewarded video plays to the end.
    /// </summary>
    public void Show(GetAdUserTagReq.eType type, Action<bool> resultCallback)
    {
        StartCoroutine(ShowCoroutine(type, resultCallback));
    }
    /// <summary>
    /// Starts the loading circle, records an "Ad" event named after the type, then waits for the
    /// placement. Each way this can end stops the circle before it calls resultCallback: placement
    /// not ready, tag request failed, or video result received.
    /// </summary>
    IEnumerator ShowCoroutine(GetAdUserTagReq.eType type, Action<bool> resultCallback)
    {
        UI_PopupManager.sStartLoadingCircle();

        ValuePotionManager.TrackEvent("Ad", type.ToString(), string.Empty, 1.0);

        // Waits at most 10 seconds; a placement still not ready then reports false below.
        float waitEndTime = Time.realtimeSinceStartup + 10f;
        while(Advertisement.IsReady("rewardedVideo") == false && Time.realtimeSinceStartup < waitEndTime)
        {
            yield return null;
        }

        // Checks the state again after the wait, because the loop also exits on timeout.
        if (Advertisement.GetPlacementState("rewardedVideo") == PlacementState.Ready)
        {
            // Runs once the user-tag request returns. Only a successful request goes on to show
            // the video, passing the tag as gamerSid.
            Action<bool, string> callback = (isCompleted, userTag) =>
            {
                if (isCompleted == true)
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions
                    {
                        gamerSid = userTag,
                        resultCallback = (result) =>
                        {
                            UI_PopupManager.sStopLoadingCircle();
                            // Skipped and Failed results both map to false.
                            resultCallback.InvokeWithNullCheck(ShowResult.Finished.Equals(result));
                        }
                    });
                }
                else
                {
                    UI_PopupManager.sStopLoadingCircle();
                    resultCallback.InvokeWithNullCheck(false);
                }
            };

            // Waiting on the nested coroutine keeps ShowCoroutine running until the tag reply
            // arrives.
            yield return StartCoroutine(GetUserTagCoroutine(type, callback));
        }
        else
        {
            UI_PopupManager.sStopLoadingCircle();
            resultCallback.InvokeWithNullCheck(false);
        }
    }
}
