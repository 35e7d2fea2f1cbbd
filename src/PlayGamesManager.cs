/*
 * Wraps Google Play Games for sign-in, achievements and leaderboards, and links the account's game
 * ID with the Google user ID and email through server requests. Sign-in activates the platform
 * once and polls a flag each frame until authentication answers. It then stores the result in
 * Global.accountPrefs, waits for the email and raises onSignIn. Score reports are cumulative and
 * share two dictionaries created in Awake: cached boards per ID and the total last sent per board.
 * Game ID lookup tries the Google user ID and falls back to email, while setting the game ID
 * writes both in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Newtonsoft.Json;
using Delta.Protocol;

/// <summary>
/// Play Games Manager.
/// </summary>
public class PlayGamesManager : kSingletonPersistent<PlayGamesManager>
{
    /// <summary>
    /// Raised at the end of each sign-in attempt that runs to completion, with the authentication
    /// result; it gets false when sign-in is skipped because Play Games is disabled and not forced.
    /// </summary>
    public delegate void OnSignIn(bool isAuthenticated);
    public OnSignIn onSignIn;

    /// <summary>
    /// Raised after SignOut asks the platform to sign out; a failed sign-in does not raise it.
    /// </summary>
    public delegate void OnSignOut();
    public OnSignOut onSignOut;


    /// <summary>
    /// 플레이 게임즈 플랫폼 활성화 여부.
    /// </summary>
    public bool isActivated { get; private set; } = false;
    
    /// <summary>
    /// 플레이 게임즈 활성화 시도 여부.
    /// </summary>
    public bool isActivateAttempted { get; private set; } = false;

    /// <summary>
    /// Boards are created on first use and reused, so the localUserScore loaded into one stays
    /// available to later reports on the same ID.
    /// </summary>
    private Dictionary<string, ILeaderboard> leaderboards { get; set; } = null;

    /// <summary>
    /// The cumulative score last sent to each leaderboard in this session, so a report made before
    /// the reload after the previous one still adds to it.
    /// </summary>
    private Dictionary<string, long> reportedScores { get; set; } = null;
   
    /// <summary>
    /// Both dictionaries are created here, so score reporting depends on Awake having run.
    /// </summary>
    private void Awake()
    {
        leaderboards = new Dictionary<string, ILeaderboard>();
        reportedScores = new Dictionary<string, long>();
    }

    /// <summary>
    /// Sign-in을 시도.
    /// </summary>
    /// <param name="signInForcibly">playGamesEnabled를 무시 하고 무조건 Sign-in 시도 할지 여부(default : false)</param>
    public void SignIn(bool signInForcibly = false)
    {
        // Runs as a coroutine on this object, so nothing is returned; the result arrives through
        // onSignIn.
        StartCoroutine(SignInCoroutine(signInForcibly));
    }

    private IEnumerator SignInCoroutine(bool signInForcibly = false)
    {
        // Set at once, before it is known whether sign-in is enabled or succeeds.
        isActivateAttempted = true;
        bool isAuthenticated = false;

        // A successful sign-in stores this flag as true, which lets later sign-ins proceed without
        // forcing.
        bool playGamesEnabled = Global.accountPrefs.PlayGamesEnabled;
        Debug.LogFormat("[PlayGamesManager] Trying to sign in ...\nplayGamesEnabled : {0}, signInForcibly : {1}", playGamesEnabled, signInForcibly);

        if (playGamesEnabled || signInForcibly)
        {
            // The platform is configured and activated only on the first attempt that gets this
            // far; later attempts go straight to authentication.
            if (isActivated == false)
            {
                // The email is requested so GetEmailCoroutine and the email-based game ID requests
                // have a value to read.
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                    .RequestEmail()
                    .Build();

                // InitializeInstance runs before Activate so the configuration is in place when
                // the platform becomes active.
                PlayGamesPlatform.InitializeInstance(config);
                PlayGamesPlatform.DebugLogEnabled = true;
                PlayGamesPlatform.Activate();
                isActivated = true;
                Debug.Log("[PlayGamesManager] PlayGamesPlatform is activated.");
            }
            else
            {
                Debug.Log("[PlayGamesManager] PlayGamesPlatform is already activated.");
            }

            bool keepWaiting = true;

            Debug.Log("[PlayGamesManager] Start authentication ...");
            // The callback may come on a later frame; it sets both locals, and the loop below
            // polls keepWaiting each frame with no timeout.
            PlayGamesPlatform.Instance.localUser.Authenticate((result) =>
            {
                Debug.LogFormat("[PlayGamesManager] Authenticated : {0}", result);
                isAuthenticated = result;
                keepWaiting = false;
            });

            while (keepWaiting)
            {
                yield return null;
            }

            // Only a success writes the prefs; a failure leaves any earlier stored flags as they
            // were.
            if (isAuthenticated)
            {
                // Save authentication flag.
                Global.accountPrefs.PlayGamesEnabled = isAuthenticated;
                Global.accountPrefs.PlayGamesAuthenticated = isAuthenticated;

                if (isAuthenticated)
                {
                    // Only whether each token exists is logged, not its value.
                    Debug.LogFormat("GetIdToken : {0}", string.IsNullOrEmpty(PlayGamesPlatform.Instance.GetIdToken()) ? "(none)" : "(received)");
                    Debug.LogFormat("GetServerAuthCode : {0}", string.IsNullOrEmpty(PlayGamesPlatform.Instance.GetServerAuthCode()) ? "(none)" : "(received)");
                    Debug.LogFormat("GetUserDisplayName : {0}", PlayGamesPlatform.Instance.GetUserDisplayName());
                    Debug.LogFormat("GetUserEmail : {0}", PlayGamesPlatform.Instance.GetUserEmail());
                    Debug.LogFormat("GetUserId : {0}", PlayGamesPlatform.Instance.GetUserId());
                    Debug.LogFormat("GetUserImageUrl : {0}", PlayGamesPlatform.Instance.GetUserImageUrl());

                    // The email is awaited before onSignIn fires, so listeners can read it; the
                    // wait also ends on its counter when no email arrives.
                    yield return StartCoroutine(GetEmailCoroutine());
                }
            }

            // Listeners get the result whether or not authentication succeeded.
            if (onSignIn != null)
            {
                onSignIn.Invoke(isAuthenticated);
            }
        }
        else
        {
            // Sign-in is disabled and not forced, so listeners get false and no platform call is
            // made.
            if (onSignIn != null)
            {
                onSignIn.Invoke(isAuthenticated);
            }
        }
    }


    /// <summary>
    /// Sign-out.
    /// </summary>
    public void SignOut()
    {
        // Only the platform session ends; the stored enabled and authenticated flags and
        // isActivated keep their values.
        Debug.Log("[PlayGamesManager] Sign Out.");
        PlayGamesPlatform.Instance.SignOut();
        if (onSignOut != null)
        {
            onSignOut.Invoke();
        }
    }

    /// <summary>
    /// 업적 UI를 보여줌.
    /// </summary>
    public void ShowAchievementsUI()
    {
        Debug.Log("[PlayGamesManager] ShowAchievementsUI ...");

        // Without an authenticated local user nothing is shown and no further log follows.
        var localUser = PlayGamesPlatform.Instance.localUser;
        if (localUser != null)
        {
            if (localUser.authenticated)
            {
                PlayGamesPlatform.Instance.ShowAchievementsUI((uiStatus) =>
                {
                    Debug.LogFormat("[PlayGamesManager] UIStatus : {0}", uiStatus);
                });
            }
        }
    }

    public void IncrementAchievement(string achievementID)
    {
        // Each call advances the achievement by exactly one step.
        int steps = 1;

        Debug.LogFormat("[PlayGamesManager] Start IncrementAchievement ... (Achievement ID : {0}, Steps : {1})", achievementID, steps);
        PlayGamesPlatform.Instance.IncrementAchievement(achievementID, steps, (successOrFailure) =>
        {
            Debug.LogFormat("[PlayGamesManager] IncrementAchievement finished. (Achievement ID : {0}, Result : {2}, Steps : {1})", achievementID, steps, successOrFailure);
        });
    }

    /// <summary>
    /// 리더보드 UI를 보여줌.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        Debug.LogFormat($"[PlayGamesManager] ShowLeaderboardUI ...");
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    /// <summary>
    /// 지정된 리더보드에 점수를 전송.
    /// </summary>
    /// <param name="score">전송할 점수(누적되는 값)</param>
    /// <param name="board">점수를 전송할 리더보드 ID</param>
    public void ReportScore(long score, string board)
    {
        // The score is cumulative: the given score is added to the last loaded local score, or to
        // the total this session last sent when that is higher, so reporting 5 with a loaded score
        // of 120 sends 125. The first report in a session loads the board's score before it adds.
        long reportedScore;
        // No entry means this board has not been loaded this session. ILeaderboard.LoadScores
        // fills localUserScore, then the report repeats and takes the send path below; if the load
        // fails, nothing is sent for this call.
        if (reportedScores.TryGetValue(board, out reportedScore) == false)
        {
            GetLeaderboard(board).LoadScores((successOrFailure) =>
            {
                if (successOrFailure)
                {
                    // Two first reports can both be waiting on loads, and this guard keeps the
                    // second from adding a duplicate key. The 0 entry leaves the base to the
                    // loaded local score.
                    if (reportedScores.ContainsKey(board) == false)
                    {
                        reportedScores.Add(board, 0);
                    }
                    ReportScore(score, board);
                }
            });
            return;
        }

        // Suppose the loaded score is 120 and an earlier report, not yet reloaded, stored 125. The
        // base is then 125 and a report of 3 sends 128; once a reload raises localUserScore, the
        // loaded value wins again.
        long prevScore = Math.Max(GetLocalUserScore(board), reportedScore);
        // The new total is stored before the send, so a report made before this one's callback
        // builds on it.
        reportedScores[board] = prevScore + score;
        Debug.LogFormat("[PlayGamesManager] Start ReportScore ... (Score : {0}, Leaderboard ID : {1}, Local User Score : {2})", score, board, prevScore);
        PlayGamesPlatform.Instance.ReportScore(prevScore + score, board, (successOrFailure) =>
        {
            Debug.LogFormat("[PlayGamesManager] ReportScore finished. (Leaderboard ID : {0}, Result : {1})", board, successOrFailure);

            if (successOrFailure)
            {
                // Reloading after a successful send refreshes localUserScore for later reports.
                LoadScores(board);
            }
        });
    }

    /// <summary>
    /// Each new board is fixed to all-time scores and filtered to the local user's ID as it is when
    /// the board is made, so a load returns only this player's entry.
    /// </summary>
    private ILeaderboard GetLeaderboard(string leaderboardId)
    {
        ILeaderboard leaderboard = null;

        if (leaderboards.TryGetValue(leaderboardId, out leaderboard) == false)
        {
            Debug.LogFormat("[PlayGamesManager] Create Leaderboard (Leaderboard ID : {0})", leaderboardId);

            leaderboard = PlayGamesPlatform.Instance.CreateLeaderboard();
            leaderboard.id = leaderboardId;
            leaderboard.timeScope = TimeScope.AllTime;
            leaderboard.SetUserFilter(new string[] { PlayGamesPlatform.Instance.localUser.id });
            leaderboards.Add(leaderboardId, leaderboard);
        }

        return leaderboard;
    }

    /// <summary>
    /// Loads through the platform first; when that succeeds, a coroutine runs the board's own
    /// LoadScores and logs the board.
    /// </summary>
    private void LoadScores(string leaderboardId)
    {
        ILeaderboard leaderboard = GetLeaderboard(leaderboardId);
        if (leaderboard != null)
        {
            Debug.LogFormat("[PlayGamesManager] Start LoadScores ... (Leaderboard ID : {0})", leaderboardId);
            PlayGamesPlatform.Instance.LoadScores(leaderboard, (successOrFailure) =>
            {
                Debug.LogFormat("[PlayGamesManager] LoadScores finished. (Leaderboard ID : {0}, Result : {1})", leaderboardId, successOrFailure);

                if (successOrFailure)
                {
                    StartCoroutine(LoadScoresCoroutine(leaderboard));
                }
            });
        }
    }

    /// <summary>
    /// Waits for the board's callback by polling a flag each frame; on success the whole board is
    /// serialized to the log.
    /// </summary>
    private IEnumerator LoadScoresCoroutine(ILeaderboard leaderboard)
    {
        if (leaderboard != null)
        {
            bool yielding = true;

            Debug.LogFormat("[PlayGamesManager] Start ILeaderboard.LoadScores ... (Leaderboard ID : {0})", leaderboard.id);
            leaderboard.LoadScores((successOrFailure) =>
            {
                Debug.LogFormat("[PlayGamesManager] ILeaderboard.LoadScores finished. (Result : {0})", successOrFailure);

                if (successOrFailure)
                {
                    Debug.LogFormat("[PlayGamesManager] Leaderboard\n{0}", JsonConvert.SerializeObject(leaderboard));
                }

                yielding = false;
            });

            while (yielding)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Returns 0 while the board has no loaded local score, so the stored session total decides the
    /// base.
    /// </summary>
    private long GetLocalUserScore(string leaderboardId)
    {
        long result = 0;

        ILeaderboard leaderboard = GetLeaderboard(leaderboardId);
        if (leaderboard != null &&
            leaderboard.localUserScore != null)
        {
            result = leaderboard.localUserScore.value;
        }

        return result;
    }

    /// <summary>
    /// E-mail을 가져오는 코루틴
    /// </summary>
    private IEnumerator GetEmailCoroutine()
    {
        Debug.Log("Waiting for E-mail receive ...");

        bool isTimeOut = false;
        float timePassed = 0f;
        // Polls each frame until an email appears or the counter reaches 10. The counter adds
        // Time.fixedDeltaTime rather than the frame time, so with a 0.02 fixed step it stops after
        // about 500 frames at any frame rate.
        while (isTimeOut == false)
        {
            if (timePassed >= 10f)
            {
                isTimeOut = true;
            }

            // A found email ends the loop after one more yielded frame.
            if (string.IsNullOrEmpty(((PlayGamesLocalUser)Social.localUser).Email) == false)
            {
                isTimeOut = true;
            }

            timePassed += Time.fixedDeltaTime;

            yield return null;
        }

        // The email may still be empty when the wait ended on the counter.
        Debug.Log("Local user's email is " + ((PlayGamesLocalUser)Social.localUser).Email);
    }


    /// <summary>
    /// Game ID를 가져옴.
    /// </summary>
    public void RequestGameId(Action<bool, string> callback)
    {
        // The callback gets true with the game ID, or false with an empty string when neither
        // lookup finds one.
        StartCoroutine(RequestGameIdCoroutine(callback));
    }


    /// <summary>
    /// Game ID를 가져오는 코루틴.
    /// </summary>
    private IEnumerator RequestGameIdCoroutine(Action<bool, string> callback)
    {
        bool keepWaiting = true;
        string resultGameId = string.Empty;

        // Yielding the nested iterator runs the lookup to its end inside this coroutine, and that
        // lookup calls its callback on every path.
        yield return RequestGameIdFromUserIdCoroutine((successOrFailure, receivedId) =>
        {
            if (successOrFailure)
            {
                resultGameId = receivedId;
            }

            keepWaiting = false;
        });

        while (keepWaiting)
        {
            yield return null;
        }

        // Google User ID를 기반으로 Game ID 못 받았으면 E-mail을 기반으로 시도.
        if (keepWaiting = string.IsNullOrEmpty(resultGameId))
        {
            yield return RequestGameIdFromEmailCoroutine((successOrFailure, receivedId) =>
            {
                if (successOrFailure)
                {
                    resultGameId = receivedId;
                }

                keepWaiting = false;
            });
        }

        while (keepWaiting)
        {
            yield return null;
        }

        // Invoke result
        callback.InvokeWithNullCheck(!string.IsNullOrEmpty(resultGameId), resultGameId);
    }


    /// <summary>
    /// Request game ID with PlayGamesPlatform.Instance.GetUserId()
    /// </summary>
    public void RequestGameIdFromUserId(Action<bool, string> callback)
    {
        // Starts the lookup on this object; the callback runs once the server request has
        // finished.
        StartCoroutine(RequestGameIdFromUserIdCoroutine(callback));
    }


    private IEnumerator RequestGameIdFromUserIdCoroutine(Action<bool, string> callback)
    {
        // The type check also rejects null; the request needs a Play Games user to read its ID
        // from.
        if (Social.localUser != null &&
            Social.localUser is PlayGamesLocalUser)
        {
            ServerRequest<GetUserIdForGoogleUserIdReq, GetUserIdForGoogleUserIdRes> protocol = new ServerRequest<GetUserIdForGoogleUserIdReq, GetUserIdForGoogleUserIdRes>();

            protocol.req.GoogleUserId = PlayGamesPlatform.Instance.GetUserId();

            yield return protocol.Send();

            // A failed request passes false with an empty string rather than any partial result.
            callback.InvokeWithNullCheck(protocol.IsSuccess(), protocol.IsSuccess() ? protocol.res.UID : string.Empty);
        }
        else
        {
            Debug.LogError("Social.localUser is null or Social.localUser is not PlayGamesLocalUser.");
            // Without a Play Games user the callback still runs with false, so a waiting caller
            // continues.
            callback.InvokeWithNullCheck(false, string.Empty);
        }
    }


    /// <summary>
    /// Request game ID with PlayGamesLocalUser.Email
    /// </summary>
    public void RequestGameIdFromEmail(Action<bool, string> callback)
    {
        StartCoroutine(RequestGameIdFromEmailCoroutine(callback));
    }


    private IEnumerator RequestGameIdFromEmailCoroutine(Action<bool, string> callback)
    {
        if (Social.localUser != null &&
            Social.localUser is PlayGamesLocalUser)
        {
            ServerRequest<GetUserIdForEmailReq, GetUserIdForEmailRes> protocol = new ServerRequest<GetUserIdForEmailReq, GetUserIdForEmailRes>();

            // The email is sent as read; it can be empty if GetEmailCoroutine gave up waiting.
            protocol.req.email = ((PlayGamesLocalUser)Social.localUser).Email;

            yield return protocol.Send();

            callback.InvokeWithNullCheck(protocol.IsSuccess(), protocol.IsSuccess() ? protocol.res.UID : string.Empty);
        }
        else
        {
            Debug.LogError("Social.localUser is null or Social.localUser is not PlayGamesLocalUser.");
            callback.InvokeWithNullCheck(false, string.Empty);
        }
    }


    /// <summary>
    /// Set current Google User ID to the game ID based on PlayGamesPlatform.Instance.GetUserId() and PlayGamesLocalUser.Email.
    /// </summary>
    public void SetGameId(Action<bool> callback = null)
    {
        StartCoroutine(SetGameIdCoroutine(callback));
    }


    private IEnumerator SetGameIdCoroutine(Action<bool> callback)
    {
        bool successOrFailure = false;

        // The user ID link runs first and the email link runs after it whatever the first result.
        // The final value is the AND of both, so true then false gives false.
        yield return SetGameIdToUserIdCoroutine((isSuccess) =>
        {
            successOrFailure = isSuccess;
        });

        yield return SetGameIdToEmailCoroutine((isSuccess) =>
        {
            successOrFailure &= isSuccess;
        });

        callback.InvokeWithNullCheck(successOrFailure);
    }


    /// <summary>
    /// Set current Google User ID to the game ID with PlayGamesPlatform.Instance.GetUserId()
    /// </summary>
    public void SetGameIdToUserId(Action<bool> callback)
    {
        StartCoroutine(SetGameIdToUserIdCoroutine(callback));
    }


    private IEnumerator SetGameIdToUserIdCoroutine(Action<bool> callback)
    {
        bool successOrFailure = false;

        if (Social.localUser != null &&
            Social.localUser is PlayGamesLocalUser)
        {
            // A stored game ID is required; without one no request is sent and the callback gets
            // false.
            if (string.IsNullOrEmpty(Global.accountPrefs.gameId) == false)
            {
                ServerRequest<SetUserGoogleUserIdReq, SetUserGoogleUserIdRes> userIdProtocol = new ServerRequest<SetUserGoogleUserIdReq, SetUserGoogleUserIdRes>();

                // Failures stay silent except the prohibited return code below, which opens the
                // error box explicitly.
                userIdProtocol.openErrorMsgBoxWhenReqFailed = false;

                userIdProtocol.req.GoogleUserId = PlayGamesPlatform.Instance.GetUserId();
                userIdProtocol.req.UID = Global.accountPrefs.gameId;

                yield return userIdProtocol.Send();

                successOrFailure = userIdProtocol.IsSuccess();

                if (userIdProtocol.GetReturnCode() == Delta.ServerReturnCode.SetGoogleUserIdProhibited)
                {
                    userIdProtocol.ShowErrorMsgBox();
                }
            }
            else
            {
                Debug.Log($"Global.accountPrefs.gameId is null or empty.");
            }
        }
        else
        {
            Debug.Log("Social.localUser is null or Social.localUser is not PlayGamesLocalUser.");
        }

        // Every path reaches this callback, with false unless the server request succeeded.
        callback.InvokeWithNullCheck(successOrFailure);
    }


    /// <summary>
    /// Set current Google E-mail to the game ID with PlayGamesLocalUser.Email
    /// </summary>
    public void SetGameIdToEmail(Action<bool> callback)
    {
        // Starts the email link on this object; the callback gets the request's success.
        StartCoroutine(SetGameIdToEmailCoroutine(callback));
    }


    private IEnumerator SetGameIdToEmailCoroutine(Action<bool> callback)
    {
        bool successOrFailure = false;

        if (Social.localUser != null &&
            Social.localUser is PlayGamesLocalUser)
        {
            if (string.IsNullOrEmpty(Global.accountPrefs.gameId) == false)
            {
                ServerRequest<SetUserEmailReq, SetUserEmailRes> emailProtocol = new ServerRequest<SetUserEmailReq, SetUserEmailRes>();
                         
                emailProtocol.openErrorMsgBoxWhenReqFailed = false;

                emailProtocol.req.email = ((PlayGamesLocalUser)Social.localUser).Email;
                emailProtocol.req.UID = Global.accountPrefs.gameId;

                yield return emailProtocol.Send();

                successOrFailure = emailProtocol.IsSuccess();

                // The email request checks the same SetGoogleUserIdProhibited code as the user ID
                // request before it shows its error box.
                if (emailProtocol.GetReturnCode() == Delta.ServerReturnCode.SetGoogleUserIdProhibited)
                {
                    emailProtocol.ShowErrorMsgBox();
                }
            }
            else
            {
                Debug.Log($"Global.accountPrefs.gameId is null or empty.");
            }
        }
        else
        {
            Debug.Log("Social.localUser is null or Social.localUser is not PlayGamesLocalUser.");
        }

        callback.InvokeWithNullCheck(successOrFailure);
    }
}
