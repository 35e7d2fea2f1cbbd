/*
 * Runs the title screen's sign-in flow and leaves the results in shared Global state for later
 * scenes. Start first picks the login server address, by one of three routes: a development popup,
 * a version-server query on iPhone, or a fixed URL. It then starts AuthenticateCoroutine, which
 * finds a game ID from stored prefs, Google Play Games or a Facebook lookup, and creates an
 * account when none is found. After that it logs into the login server, loads feature config and
 * patch resources, and logs into the game server. Each step reads Global values that the step
 * before it wrote, such as the login key and the patch URL, so the order matters. Popups report
 * back by calling methods named in strings, such as activate_fb_yes or DownloadRetry, and a
 * second, event-driven path (EventMan handlers, cLogin, cCreateAccount, SendGameLogin) reacts to
 * login results sent by NetworkManager.
 */
using System;
using System.Collections;
using Delta.Protocol;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;

public partial class Title : MonoBehaviour
{
    /// <summary>
    /// Resource path of the loading-check UI that Awake instantiates under uiRoot; almost every
    /// step of the flow writes its progress text through that instance.
    /// </summary>
    public string uiLoadingCheckPrefab = string.Empty;
    /// <summary>
    /// Resource path of the contract popup; Awake instantiates it with no parent, then moves it
    /// under contractPopupRoot and hides it.
    /// </summary>
    public string uiContractPopupPrefab = string.Empty;
    /// <summary>
    /// Resource path of the transition effect that Goto_Lobby spawns when the player taps to start.
    /// </summary>
    public string uiLoadingCloudPrefab = string.Empty;
    public UIRoot uiRoot;
    public Transform loadingCheckRoot;
    public Transform contractPopupRoot;
    public UILabel versionText;
    public UILabel copyRight;
    public UIButton developButton;
    /// <summary>
    /// Shown again after failed logins only when Global.isReviewServer is set, and hidden once
    /// authorization succeeds or a review login starts.
    /// </summary>
    public GameObject reviewLogInButton;
    /// <summary>
    /// Created on demand by OnOpenDevelopPopup and set back to null by OnCloseDevelopPopup, so a
    /// non-null value means the popup is currently open.
    /// </summary>
    private UI_DevelopPopup uiDevelopPopup;
    private UI_LoadingCheck uiLoadingCheck;
    private UI_ContractPopup uiContractPopup;
    /// <summary>
    /// Filled by Global.GetVersionInfo in Start before any request is sent; the develop popup can
    /// replace it, and its VC value is sent to the version server as ClientVersion.
    /// </summary>
    private VerInfo versionInfo = new VerInfo();
    private bool isAuth;
    /// <summary>
    /// Set by OnContractFinish; the failure handlers re-show the contract popup only while this is
    /// still false.
    /// </summary>
    private bool isContracted;
    /// <summary>
    /// Set together with pushToken, and only when a non-empty device token arrives.
    /// </summary>
    private bool pushServiceRegistered;
    private string pushToken = string.Empty;
    /// <summary>
    /// Becomes true when an interstitial either closes or fails to open, so both outcomes count as
    /// finished.
    /// </summary>
    private bool isOpenedNoticeInterstitial;
    /// <summary>
    /// Chosen by StartConnectToServer; a review login skips the info request in
    /// START_CONNECTION_SEQUENCE and uses the stored guest UUID as its ID.
    /// </summary>
    private bool isReviewLogIn;
    /// <summary>
    /// DEVELOPMENT_BUILD polls this every frame and keeps waiting until OnCloseDevelopPopup clears
    /// it.
    /// </summary>
    private bool isDevPopupOpen;
    /// <summary>
    /// Highest progress reported so far, so the progress bar never moves backwards when the
    /// downloader reports out of order.
    /// </summary>
    private float lastPatchProgress;

    /// <summary>
    /// Set by OnGoogleSignedInCallback through PlayGamesManager.onSignIn whether sign-in succeeded
    /// or failed; AuthenticateCoroutine waits on it before checking IsAuthenticated and before
    /// SetGameId. Nothing in this class sets it back to false.
    /// </summary>
    private bool m_GoogleSignInProcessFinished;


    public AuthenticationStatus authenticationStatus { get; private set; }

    /// <summary>
    /// Written by the Facebook yes/no popup handlers and read once that popup has closed; it stays
    /// false if the popup closes any other way.
    /// </summary>
    private bool activateFB { get; set; }

    #region Lobby Authentication Sequence

    /// <summary>
    /// Runs the whole sign-in as one coroutine and passes to callback whether the game-server login
    /// succeeded. Each SDK or popup step is turned into a wait by setting a local flag in its
    /// callback and yielding one frame at a time until the flag changes.
    /// </summary>
    private IEnumerator AuthenticateCoroutine(Action<bool> callback) {
        // The watchdog is stopped when the sequence finishes, so its error popup opens only when the
        // sequence has not finished within three minutes.
        Coroutine timeOut = this.StartCoroutine(this.TimeOutCoroutine());

        const string lang_key_systemlanguage = "systemlanguage";

        // A value of -1 means no language has been saved yet, which marks a first launch.
        int currentLanguage = PlayerPrefs.GetInt(lang_key_systemlanguage, -1);

        if (currentLanguage < 0) {
            GameObject uiLanguagePopupObj = UI_PopupManager.sOpen("UI/UI_Option_Language", false);

            if (uiLanguagePopupObj != null) {
                UI_LanguagePopup languagePopup = uiLanguagePopupObj.GetComponent<UI_LanguagePopup>();

                if (languagePopup != null) {
                    // The sequence has to continue in this scene, so the language popup must not
                    // reload it, and hiding the close button means the player has to pick a
                    // language.
                    languagePopup.reloadScene = false;
                    UnityHelper.SetActive(languagePopup.closeButton, false);

                    // Waits until no popup at all is open, not only the language popup.
                    while ( UI_PopupManager.sHasPopup() ) {
                        yield return null;
                    }
                }
            }
        }

        // Starts Google sign-in without waiting for it; the result arrives through onSignIn, which
        // Awake subscribed before this point.
        kSingletonPersistent<PlayGamesManager>.Instance.SignIn(false);

        bool isLoggedIn = false;
        // An empty ID means this device has no known account, so the lookups below try Google
        // first and then Facebook.
        string gameId = Global.accountPrefs.gameId;
        Debug.LogFormat("[Authenticator] Game ID : {0}", gameId);

        if ( string.IsNullOrEmpty(gameId) ) {
            while ( this.m_GoogleSignInProcessFinished == false ) {
                yield return null;
            }

            if ( GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() ) {
                bool keepWaiting = true;
                
                // keepWaiting is cleared for both outcomes so the loop below always ends; on
                // success the received ID is written to both the prefs and the local variable.
                kSingletonPersistent<PlayGamesManager>.Instance.RequestGameId(delegate (bool successOrFailure, string receivedId) {
                    if ( successOrFailure ) {
                        Global.accountPrefs.gameId = gameId = receivedId;
                    }

                    keepWaiting = false;
                });

                while ( keepWaiting ) {
                    yield return null;
                }
            }

            // This link suggestion appears whenever no ID was stored at launch, even when the
            // Google lookup has just returned one.
            string errorTitleText = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u);
            string errorTextFacebookLinkSuggestion = kSingletonPersistent<TableManager>.Instance.GetLanguageString(100001u);
            
            // The yes and no buttons call activate_fb_yes or activate_fb_no by name; each one sets
            // activateFB and closes the popup, which ends the wait loop below.
            UI_PopupManager.sOpen_FacebookYesNoPopup(errorTitleText, errorTextFacebookLinkSuggestion, this.gameObject, "activate_fb_yes", "activate_fb_no", null);

            while (UI_PopupManager.sHasPopup()) {
                yield return null;
            }
            
            if ( this.activateFB ) {
                bool isInitialized = false;
                
                // Three steps run in a chain, each only if the one before it succeeded: activate
                // the SDK, authenticate the local user, then look up the game ID by Facebook ID.
                yield return this.StartCoroutine(this.ActivateSocialCoroutine(delegate (bool result) {
                    isInitialized = result;
                }));

                if ( isInitialized ) {
                    isLoggedIn = false;

                    yield return this.StartCoroutine(this.AuthenticateLocalUserCoroutine(delegate (bool result) {
                        isLoggedIn = result;
                    }));

                    if ( isLoggedIn ) {
                        // request_gameId_by_fbId_coroutine stores the ID in the prefs, and the
                        // callback copies it back into the local gameId.
                        yield return this.StartCoroutine(this.request_gameId_by_fbId_coroutine(delegate (bool result) {
                            if ( result ) {
                                gameId = Global.accountPrefs.gameId;
                            }
                        }));
                    }
                }
            }
        }

        Debug.LogFormat("[Authenticator] Game ID : {0}", gameId);

        if ( string.IsNullOrEmpty(gameId) ) {
            // Taken before create_account_coroutine overwrites the prefs ID. When nothing was
            // stored, this is empty and request_link_facebook_coroutine sends "0" as lastUID.
            string lastGameId = Global.accountPrefs.gameId;
           
            yield return this.StartCoroutine(this.create_account_coroutine(delegate (bool result) {
                if ( result ) {
                    gameId = Global.accountPrefs.gameId;
                }
            }));

            // The link request is sent only for an account created during this run and only while
            // a Facebook access token exists.
            if ( Global.Account.createdAccount && AccessToken.CurrentAccessToken != null ) {
                string fbId = AccessToken.CurrentAccessToken.UserId;
                
                yield return this.StartCoroutine(this.request_link_facebook_coroutine(lastGameId, gameId, fbId, delegate (bool result) {
                }));
            }
        }

        // From here on isLoggedIn means the login server accepted the ID, and later the game
        // server.
        isLoggedIn = false;
        Debug.LogFormat("[Authenticator] Game ID : {0}", gameId);

        if ( !string.IsNullOrEmpty(gameId) ) {
            // If the player linked Facebook before, the SDK is activated again and the user
            // re-authenticated; isActivated is set in both branches so the wait below can finish.
            if ( Global.accountPrefs.FBAuthenticated ) {
                bool isActivated = false;
                
                kSingletonPersistent<FBPlatform>.Instance.Activate(delegate (bool result) {
                    Debug.LogFormat("[Authenticator] FB Active : {0}, Authenticate : {1}", result, kSingletonPersistent<FBPlatform>.Instance.localUser);

                    if ( !kSingletonPersistent<FBPlatform>.Instance.localUser.authenticated ) {
                        kSingletonPersistent<FBPlatform>.Instance.localUser.Authenticate(delegate (bool authenticated) {
                            Debug.LogFormat("[Authenticator] FB Authenticate : {0}", authenticated);
                            isActivated = true;
                        });
                    } else {
                        isActivated = true;
                    }
                });

                while ( isActivated == false ) {
                    yield return null;
                }
            }

            // An existing account that holds a Facebook token must pass InternalAuthenticate; if
            // it does not, the sequence stops here and no login is attempted.
            if ( AccessToken.CurrentAccessToken != null && Global.Account.createdAccount == false ) {
                bool isResponded = false;
                bool isAuthenticated = false;
                
                kSingletonPersistent<FBPlatform>.Instance.InternalAuthenticate(delegate (bool result) {
                    isAuthenticated = result;
                    isResponded = true;
                });

                while ( isResponded == false ) {
                    yield return null;
                }

                if ( isAuthenticated == false ) {
                    yield break;
                }
            }

            // The callback gets the raw return code. Code 702 opens a popup whose button calls
            // OpenStoreLink, code 501 opens nothing here, and any other failure uses the code
            // itself as a language string ID (code 123 shows string 123) and brings back the
            // review button and the contract popup.
            yield return this.StartCoroutine(this.login_to_login_server_coroutine(gameId, delegate (int result) {
                isLoggedIn = (result == Delta.ServerReturnCode.Success);

                if ( isLoggedIn == false ) {
                    if ( result == 702 ) {
                        string errorTitle = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u);
                        string errorTextPatchRequired = kSingletonPersistent<TableManager>.Instance.GetLanguageString(26032u);
                        
                        UI_PopupManager.sOpenMessagePopupInTitle(errorTitle, errorTextPatchRequired, this.gameObject, "OpenStoreLink", null);
                    } else if ( result != 501 ) {
                        string errorTitle = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u);
                        string errorTextFromServer = kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)result);
                        
                        UI_PopupManager.sOpenMessagePopupInTitle(errorTitle, errorTextFromServer, null, string.Empty, null);
                        UnityHelper.SetActive(this.reviewLogInButton, Global.isReviewServer);
                        UnityHelper.SetActive(this.uiContractPopup, !this.isContracted);
                    }
                }
            }));
        }

        if ( isLoggedIn ) {
            // Feature config is read from Global.patchDownloadUrl, which the login-server step has
            // just set, so it must come after that step.
            yield return this.StartCoroutine(this.load_feature_config_coroutine());

            if ( Global.patchEnabled ) {
                // On a carrier data network this only opens a confirmation popup and returns, so
                // the sequence goes on to the game login without waiting for the player's answer.
                yield return this.StartCoroutine(this.download_resources_coroutine());
            }

            isLoggedIn = false;

            yield return this.StartCoroutine(this.login_to_game_server_coroutine(gameId, delegate (bool result) {
                isLoggedIn = result;
            }));

            Debug.LogFormat("[Authenticator] isLoggedIn : {0}", isLoggedIn);

            if ( isLoggedIn ) {
                // The game ID is pushed to Google Play only after the game login succeeds; the
                // callback ends the wait whatever the result.
                while (this.m_GoogleSignInProcessFinished == false) {
                    yield return null;
                }

                bool keepWaiting = true;

                kSingletonPersistent<PlayGamesManager>.Instance.SetGameId(delegate (bool successOrFailure) {
                    keepWaiting = false;
                });

                while (keepWaiting) {
                    yield return null;
                }
            }

            // Each optional field is applied only when the server sends it, so any field it leaves
            // out keeps its earlier Global value.
            ServerRequest<ServerStatusInfoReq, ServerStatusInfoRes> serverRequest = new ServerRequest<ServerStatusInfoReq, ServerStatusInfoRes>();
            yield return serverRequest.Send();

            if ( serverRequest.IsSuccess() ) {
                if ( serverRequest.res.enableCustomPayment != null ) {
                    Global.otherPaymentMethodEnabled = Convert.ToBoolean(serverRequest.res.enableCustomPayment);
                }

                if (serverRequest.res.is_iOS_Sandbox != null) {
                    // Inverted: a sandbox response of true turns purchase analytics off.
                    Global.PurchaseAnalytics = !Convert.ToBoolean(serverRequest.res.is_iOS_Sandbox);
                }

                if ( serverRequest.res.isAdsTest != null ) {
                    Global.UnityAdsTestMode = Convert.ToBoolean(serverRequest.res.isAdsTest);
                }

                if ( serverRequest.res.enableBragOut != null ) {
                    Global.FacebookBoastEnabled = Convert.ToBoolean(serverRequest.res.enableBragOut);
                }
            }

            // Yielding the enumerator directly runs the event-list request inside this coroutine
            // before the callback is called.
            yield return this.GetEventInfosCoroutine();
        }

        // Stops the three-minute watchdog so its error popup cannot appear after the sequence has
        // ended.
        this.StopCoroutine(timeOut);
        // false here means either that no game ID was found, or that the login-server or
        // game-server login failed.
        callback.InvokeWithNullCheck(isLoggedIn);
    }

    /// <summary>
    /// Turns the callback-based FBPlatform.Activate into a coroutine by polling isResponded each
    /// frame, then passes Activate's own result to callback.
    /// </summary>
    private IEnumerator ActivateSocialCoroutine(Action<bool> callback) {
        Debug.LogFormat("[Authenticator] ActivateSocialCoroutine() ...");

        bool isInitialized = false;
        bool isResponded = false;

        kSingletonPersistent<FBPlatform>.Instance.Activate(result => {
            isInitialized = result;
            isResponded = true;
        });

        while (!isResponded) {
            yield return null;
        }

        callback.InvokeWithNullCheck(isInitialized);
    }

    /// <summary>
    /// Reports false without asking when there is no local user or when it is already
    /// authenticated, so in that case AuthenticateCoroutine skips the lookup by Facebook ID.
    /// </summary>
    private IEnumerator AuthenticateLocalUserCoroutine(Action<bool> callback) {
        Debug.LogFormat("[Authenticator] AuthenticateLocalUserCoroutine() ...");

        var local = kSingletonPersistent<FBPlatform>.Instance.localUser;

        if (local != null && !local.authenticated) {
            bool isAuthenticated = false;
            bool isResponded = false;

            local.Authenticate(result => {
                isAuthenticated = result;
                isResponded = true;
            });

            while (!isResponded) {
                yield return null;
            }

            callback.InvokeWithNullCheck(isAuthenticated);
        } else {
            callback.InvokeWithNullCheck(false);
        }
    }
    
    /// <summary>
    /// Chooses where login requests go. A development build waits for the develop popup, iPhone
    /// asks the version server, and every other platform uses the fixed VersionConfig.serverUrl and
    /// reports true at once.
    /// </summary>
    private IEnumerator set_login_server_coroutine(Action<bool> callback) {
        if (this.developmentBuild) {
            yield return this.StartCoroutine(this.DEVELOPMENT_BUILD(delegate (bool success) {
                callback.InvokeWithNullCheck(success);
            }));
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            yield return this.StartCoroutine(this.login_to_version_server_coroutine(delegate (bool success, int returnCode) {
                if (!success) {
                    // The OK button of this popup calls OnServerStatusMsgBoxOk, which quits the
                    // application.
                    UI_PopupManager.sOpenMessagePopupInTitle(10016u, 785u, this.gameObject, string.Empty, "OnServerStatusMsgBoxOk");
                }

                callback.InvokeWithNullCheck(success);
            }));
        } else {
            NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, VersionConfig.serverUrl);
            callback.InvokeWithNullCheck(true);
        }
    }

    /// <summary>
    /// Sends the client version and, on success, sets the review-server flag (IsReview == 1 means
    /// true) and the login server URL. The callback gets both the success flag and the raw return
    /// code.
    /// </summary>
    private IEnumerator login_to_version_server_coroutine(Action<bool, int> callback) {
        Debug.Log("login_to_version_server_coroutine");
        ServerRequest<ServerInfoReq, ServerInfoRes> serverRequest = new ServerRequest<ServerInfoReq, ServerInfoRes>();
        serverRequest.req.ClientVersion = this.versionInfo.VC.ToString();
        yield return serverRequest.Send();
        if (serverRequest.IsSuccess()) {
            Global.isReviewServer = (serverRequest.res.IsReview == 1);
            NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, serverRequest.res.LoginServerAddr);
        }
        if (callback != null) {
            callback(serverRequest.IsSuccess(), serverRequest.GetReturnCode());
        }
    }
    
    /// <summary>
    /// Creates a new account on the server. On success the returned user and its UID become the
    /// current account and game ID. createdAccount is set even when no user is returned, and that
    /// flag both allows Facebook linking and skips the InternalAuthenticate check in
    /// AuthenticateCoroutine.
    /// </summary>
    private IEnumerator create_account_coroutine(Action<bool> callback){
        ServerRequest<AccountCreateReq, AccountCreateRes> protocol = new ServerRequest<AccountCreateReq, AccountCreateRes>();
        
        protocol.openErrorMsgBoxWhenReqFailed = true;
        protocol.showLoadingCircle = true;
        
        protocol.req.Ver = Global.GetVersionInfo();
        
        yield return protocol.Send();
        
        if (protocol.IsSuccess()){
            UserInfo userInfo = protocol.res.User;
            if (userInfo != null) {
                Global.account.userInfo = userInfo;
                Global.accountPrefs.gameId = protocol.res.User.UID;
            }
            
            Global.Account.createdAccount = true;
            
            ValuePotionManager.TrackEvent("Account", "New", string.Empty, 1.0);
        } else{
            // The failure text is the language string whose ID equals the server return code.
            UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)protocol.GetReturnCode()), null, string.Empty, null);
        }

        callback.InvokeWithNullCheck(protocol.IsSuccess());
    }
    
    /// <summary>
    /// Links the new account to a Facebook ID. InternalAuthenticate has to succeed first; otherwise
    /// it reports false and sends no request.
    /// </summary>
    private IEnumerator request_link_facebook_coroutine(string lastGameId, string newGameId, string fbId, Action<bool> callback) {
        bool isResponded = false;
        bool isAuthenticated = false;
        
        kSingletonPersistent<FBPlatform>.Instance.InternalAuthenticate(result => {
            isResponded = true;
            isAuthenticated = result;
        });

        while (isResponded == false) {
            yield return null;
        }

        if (isAuthenticated == false) {
            callback.InvokeWithNullCheck(isAuthenticated);
            yield break;
        }

        ServerRequest<ConnectWithFacebookIDReq, ConnectWithFacebookIDRes> protocol = new ServerRequest<ConnectWithFacebookIDReq, ConnectWithFacebookIDRes>();
        
        protocol.openErrorMsgBoxWhenReqFailed = true;
        
        protocol.req.lastUID = string.IsNullOrEmpty(lastGameId) ? "0" : lastGameId;
        protocol.req.newUID = newGameId;
        protocol.req.fbid = fbId;
        
        yield return protocol.Send();
        
        // On success the server's user record replaces the current account and game ID, which may
        // then differ from newGameId.
        if (protocol.IsSuccess()) {
            UserInfo userInfo = protocol.res.User;
            
            if (userInfo != null) {
                Global.account.userInfo = userInfo;
                Global.accountPrefs.gameId = protocol.res.User.UID;
            }
        }
        
        callback.InvokeWithNullCheck(protocol.IsSuccess());
    }
    
    /// <summary>
    /// Logs into the login server. Global.Account.login mirrors the result, and on success the
    /// session key, the game server address and the patch settings are stored for the steps that
    /// follow. The callback always gets the return code.
    /// </summary>
    private IEnumerator login_to_login_server_coroutine(string gameId, Action<int> callback) {
        ServerRequest<LoginReq, LoginRes> protocol = new ServerRequest<LoginReq, LoginRes>();
        
        protocol.openErrorMsgBoxWhenReqFailed = true;
        protocol.showLoadingCircle = true;
        
        protocol.req.UID = gameId;
        protocol.req.Ver = Global.GetVersionInfo();
        
        yield return protocol.Send();

        Global.Account.login = protocol.IsSuccess();

        if (Global.Account.login) {
            // Any exception while applying the response is only logged, so the caller still gets
            // the success code even if some values were not stored.
            try {
                Global.teltalioPayUrl = protocol.res.TeltalioLocalPaymentURL;
                Global.fishingSlot.AllRemove();
                
                Global.loginKey = protocol.res.LoginKey;
                NetworkManager.SetServerAddress(protocol.res.ServerAddr);
                
                // With no patch block, patching is turned off and the version falls back to 1.
                if (protocol.res.Patch != null) {
                    Global.patchEnabled = true;
                    Global.patchVersion = protocol.res.Patch.Ver;
                    Global.patchDownloadUrl = protocol.res.Patch.URL;
                } else {
                    Global.patchEnabled = false;
                    Global.patchVersion = 1;
                    Global.patchDownloadUrl = "ftp://patch-server.example";
                }
                
                Global.Account.firstUserInfoUpdated = true;
                
                if (NetworkManager.single != null) {
                    NetworkManager.single.CreateUserAliveCheckManager();
                }
            } catch (Exception ex) {
                Debug.Log(ex.Message);
                Debug.Log(ex.StackTrace);
            }
        }

        callback.InvokeWithNullCheck(protocol.GetReturnCode());
    }
    
    /// <summary>
    /// Logs into the game server using the key from the login server. Tables that are already
    /// loaded are destroyed and loaded again through SafeInstance, user info is parsed, push tags
    /// are sent, and the request goes out. A successful response fills the Global account, ranking,
    /// reward and attendance state.
    /// </summary>
    private IEnumerator login_to_game_server_coroutine(string gameId, Action<bool> callback) {
        TableManager tableMgr = kSingletonPersistent<TableManager>.Instance;
        
        if (tableMgr != null) {
            if (tableMgr.HasLoaded()) {
                tableMgr.Destroy();
            }
            
            tableMgr = TableManager.SafeInstance;
        }

        Global.ParseAndMyUserInfo();
        kSingleton<LobbyNewActiveDataManager>.Instance.Init();

        OneSignal.SendTag("Platform", Application.platform.ToString());
        OneSignal.SendTag("UserType", "Service");
        OneSignal.SendTag("PushEnabled", Global.accountPrefs.PushMessageEnabled.ToString());
        OneSignal.SendTag("NightPushEnabled", Global.accountPrefs.NightPushMessageEnabled.ToString());
        
        ServerRequest<GameLoginReq, GameLoginRes> protocol = new ServerRequest<GameLoginReq, GameLoginRes>();
        
        protocol.openErrorMsgBoxWhenReqFailed = true;

        protocol.req.LoginKey = Global.loginKey;
        protocol.req.UID = gameId;
        protocol.req.Ver = Global.GetVersionInfo();
        
        string lastPicUrl = Global.accountPrefs.pictureUrl;
        string curPicUrl = string.Empty;

        var localUser = kSingletonPersistent<FBPlatform>.Instance.localUser as FBLocalUser;
        if (localUser != null && localUser.picture != null && localUser.picture.data != null) {
            curPicUrl = localUser.picture.data.url;
        }

        // The image URL is sent only when it has changed. A stored "" with no Facebook picture
        // gives "" and no update; a stored URL with no picture sends "" with the update flag set.
        var isUpdated = lastPicUrl != curPicUrl;

        if (isUpdated) {
            protocol.req.IsUpdateProfileImgUrl = 1;
            protocol.req.ProfileImgUrl = curPicUrl;
        }
        
        yield return protocol.Send();
        
        if (protocol.IsSuccess()) {
            Global.account.isReviewAccount = (protocol.res.IsReviewAccount == 1);
            
            Global.rankingInfo.season = protocol.res.Season;
            Global.rankingInfo.seasonSub = protocol.res.SeasonSub;
            Global.rankingInfo.seasonDays = protocol.res.SeasonDays;
            
            Global.account.userInfo = protocol.res.User;
            Global.loginReward.maintenanceRewardList = protocol.res.ServiceCheckRewardList;
            Global.loginLiveEvent = protocol.res.loginLiveEvent;
            
            // Attendance values are replaced only when the server sends them, so a null keeps the
            // earlier data.
            if (protocol.res.AttendanceEvent != null) {
                Global.attendanceEventInfo = protocol.res.AttendanceEvent;
            }
            
            if (protocol.res.Attendance != null) {
                Global.attendanceInfo = protocol.res.Attendance;
            }

            if (NetworkManager.single != null) {
                // Item info is requested first and shop info second, and the progress text changes
                // to the shop step between them.
                yield return this.StartCoroutine(NetworkManager.single.cSendItemInfo());
                
                this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_ShopInfo, true);
                
                yield return this.StartCoroutine(NetworkManager.single.cSendShopInfo(0f));
            }
            
            int currSeasonNum = PlayerPrefs.GetInt("current_season_num", -1);
            
            // A stored -1 (the first run) or a different season number queues the ranking popup to
            // open once the lobby is idle, then saves the new season: stored 4 and server 5 opens
            // it once and stores 5.
            if (currSeasonNum != protocol.res.Season) {
                InstantCoroutine.RunAfter(
                    new LobbyWaitForIdleYield(), () => UI_PopupManager.sOpen("UI/UI_Ranking_open", false));
                
                PlayerPrefs.SetInt("current_season_num", protocol.res.Season);
            }
            
            GoogleAnalyticsV4.instance.SetUserIDOverride(Global.account.userInfo.UID.ToString());
            GoogleAnalyticsV4.instance.StartSession();

            if (Application.isMobilePlatform) {
                if ( null != ValuePotionManager.instance ) {
                    // A null UID is reported as "Unknown".
                    ValuePotionManager.SetUserId(Global.account.userInfo.UID ?? "Unknown");
                    ValuePotionManager.SetUserServerId("Development");
                    ValuePotionManager.SetUserBirth(string.Empty);
                    ValuePotionManager.SetUserGender(string.Empty);
                    ValuePotionManager.SetUserLevel(Global.account.userInfo.Level);
                    ValuePotionManager.SetUserAccountType("Unknown");
                } else {
                    Debug.LogError("ValuePotionManager.instance is null.");
                }
            }
        }
        
        callback.InvokeWithNullCheck(protocol.IsSuccess());
    }
    
    /// <summary>
    /// Downloads FeatureConfig.xml from the patch URL, then applies two XPath flags: one turns on
    /// the popup for unhandled exceptions, the other turns the debug console on or off.
    /// </summary>
    private IEnumerator load_feature_config_coroutine(){
        yield return StartCoroutine(FeatureConfig.InitFromHttp(Global.patchDownloadUrl + "/FeatureConfig.xml"));
        
        if(FeatureConfig.GetAsBool("//FeatureConfig/ExceptionMsgDlg/@enabled", false)){
            // Each call adds HandleException to the log event once more; it is never removed in
            // this class.
            Application.logMessageReceived += HandleException;
        }
        
        bool debugConsoleEnabled = FeatureConfig.GetAsBool("//FeatureConfig/Development/Console/@enabled", false);

        var console = FindObjectOfType<Wenzil.Console.ConsoleController>();
        if(console != null){
            console.enabled = debugConsoleEnabled;
            
            if(console.ui != null){
                // Placeholders in order: {0} login URL, {1} version, {2} build title, {3} patch
                // version, {4} patch URL.
                console.ui.SetTitleText(string.Format("VERSION: {1} [{2}]      SERVER URL: {0}     PATCH VERSION: {3}     PATCH URL: {4}", NetworkManager.GetServerUrl(ServerTypeAttribute.Type.Login), VersionConfig.version, VersionConfig.GetTitle(), Global.patchVersion, Global.patchDownloadUrl));
            }
        }
    }
    
    /// <summary>
    /// Brings local asset bundles up to the server's patch version. An invalid cache is cleaned
    /// first so that the version check runs on a clean cache; then it either downloads a patch or
    /// loads the current bundles.
    /// </summary>
    private IEnumerator download_resources_coroutine(){
        if(AssetBundleManager.Instance.IsInvalidCache(Global.patchVersion, Global.patchDownloadUrl)){
            AssetBundleManager.Instance.CleanCache();
        }
        
        if(AssetBundleManager.Instance.IsOlderVersion(Global.patchVersion)){
            // Download resources
            if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
                UI_PopupManager.sOpen_YesNoMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(19000u), this.gameObject, "StartPatchResources", "DownloadCancel", true);
            } else{
                // uid 0 and gameLogIn false mean a successful download does not start a game login
                // here, because AuthenticateCoroutine logs into the game server itself.
                yield return this.StartCoroutine(this.PatchResources(0L, false));
            }
        } else{
            yield return this.StartCoroutine(this.LoadResources(0L, false));
        }
    }
    
    /// <summary>
    /// Looks up a game ID by Facebook user ID, sending an empty ID when there is no token. The
    /// prefs are changed only when a user record comes back, but the callback reports request
    /// success even without one.
    /// </summary>
    private IEnumerator request_gameId_by_fbId_coroutine(Action<bool> callback) {
        Debug.LogFormat("[Authenticator] request_gameId_by_fbId_coroutine() ...");

        string fbId = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : string.Empty;
        ServerRequest<GetUserWithFacebookIDReq, GetUserWithFacebookIDRes> protocol = new ServerRequest<GetUserWithFacebookIDReq, GetUserWithFacebookIDRes>();
        
        protocol.req.fbid = fbId;
        
        yield return protocol.Send();

        if (protocol.IsSuccess() && protocol.res.User != null) {
            Global.account.userInfo = protocol.res.User;
            Global.accountPrefs.gameId = protocol.res.User.UID;
        }

        callback.InvokeWithNullCheck(protocol.IsSuccess());
    }

    /// <summary>
    /// Button handler called by name from the Facebook link popup opened in AuthenticateCoroutine.
    /// </summary>
    public void activate_fb_yes() {
        this.activateFB = true;
        UI_PopupManager.sClose();
    }

    public void activate_fb_no() {
        this.activateFB = false;
        UI_PopupManager.sClose();
    }

    /// <summary>
    /// Marks sign-in as finished whatever the result, because AuthenticateCoroutine checks
    /// IsAuthenticated on its own.
    /// </summary>
    private void OnGoogleSignedInCallback(bool isAuthenticated) {
        m_GoogleSignInProcessFinished = true;
    }

    private IEnumerator TimeOutCoroutine() {
        // 3 * 60 = 180 seconds.
        yield return new WaitForSeconds(3 * 60);
        UI_PopupManager.sOpenErrorReportMessagePopup(10016u, 100306u, null, string.Empty, string.Empty);
    }

    /// <summary>
    /// Adds every event in the server's list to Global.eventManager; a failed request or a null
    /// list adds nothing.
    /// </summary>
    private IEnumerator GetEventInfosCoroutine() {
        var protocol = new ServerRequest<GetEventListReq, GetEventListRes>();
        yield return protocol.Send();

        if (protocol.IsSuccess() && protocol.res.EventList != null) {
            for (int i = 0; i < protocol.res.EventList.Length; ++i) {
                Global.eventManager.AddEvent(protocol.res.EventList[i]);
            }
        }
    }
    #endregion // Lobby Authentication Sequence
    
    /// <summary>
    /// Creates the persistent managers, builds the loading-check and contract UIs, and registers
    /// every EventMan handler and the Google sign-in callback before Start runs, so that no result
    /// can arrive without a listener.
    /// </summary>
    private void Awake(){
        kSingletonPersistent<InstantCoroutine>.Instance.Init();
        AssetBundleManager.Instance.Init();
        
        // The network request manager lives on its own GameObject, which stays alive when the
        // scene changes.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("NetworkRequestManager", new Type[]{ typeof(NetworkRequestManager) }));
        kSingletonPersistent<MissionManager>.Instance.Init();
        
        switch(Application.platform){
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:
                // Reading Instance is enough to create the persistent back-key controller on the
                // editors and Android.
                AndroidBackKeyController androidBackKeyController = kSingletonPersistent<AndroidBackKeyController>.Instance;
                break;
        }

        if(Application.isMobilePlatform){
            AdsManager adManager = kSingletonPersistent<AdsManager>.Instance;
        }

        UnityHelper.SetActive(this.developButton, false);
        this.uiLoadingCheck = ResourcesManager.InstantiateFromResources<UI_LoadingCheck>(this.uiLoadingCheckPrefab, this.uiRoot, false);
        
        if(this.uiLoadingCheck != null){
            this.uiLoadingCheck.SetTransformRoot(this.loadingCheckRoot);
            // The loading check's button calls Goto_Lobby by name when the player taps to start.
            this.uiLoadingCheck.SetButtonFunction(this, "Goto_Lobby");
            this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Kakao_Auth, true);
        }
        
        this.uiContractPopup = ResourcesManager.InstantiateFromResources<UI_ContractPopup>(this.uiContractPopupPrefab, null, false);
        
        if(this.uiContractPopup != null){
            if(this.uiContractPopup.bgSprite != null){
                this.uiContractPopup.bgSprite.gameObject.SetActive(false);
            }
            
            this.uiContractPopup.SetTransformRoot(this.contractPopupRoot);
            // The contract popup calls OnContractFinish when the player has accepted.
            this.uiContractPopup.Init(new UI_ContractPopup.CheckFinishDelegate(this.OnContractFinish));
            UnityHelper.SetActive(this.uiContractPopup, false);
        }
        
        EventMan.sAddEvent(Global.EvMan_Login_Completed, new EventMan.EVENT(this.OnEvMan_Login_Completed));
        EventMan.sAddEvent(Global.EvMan_Login_Failed, new EventMan.EVENT(this.OnEvMan_Login_Failed));
        EventMan.sAddEvent(Global.EvMan_UpdateItemInfo, new EventMan.EVENT(this.OnEvMan_UpdateItemInfo));
        EventMan.sAddEvent(Global.EvMan_SHOP_INFO, new EventMan.EVENT(this.OnEvMan_ShopInfo));
        EventMan.sAddEvent(Global.EvMan_Friend_Info, new EventMan.EVENT(this.OnEvMan_FriendInfo));

        // Subscribed in Awake so the handler is in place before AuthenticateCoroutine calls SignIn
        // from Start.
        kSingletonPersistent<PlayGamesManager>.Instance.onSignIn += OnGoogleSignedInCallback;

        // Start shows the UI again only on mobile platforms.
        UnityHelper.SetActive(this.uiRoot, false);
    }
    
    private void Start(){
        Debug.Log("DeviceModel: " + SystemInfo.deviceModel);
        Debug.Log("DeviceName: " + SystemInfo.deviceName);
        Debug.Log("OperatingSystem: " + SystemInfo.operatingSystem);
        Debug.Log("GraphicDeviceID: " + SystemInfo.graphicsDeviceID);
        Debug.Log("GraphicDeviceName: " + SystemInfo.graphicsDeviceName);
        Debug.Log("GraphicDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
        Debug.Log("GraphicShaderLevel: " + SystemInfo.graphicsShaderLevel);
        Debug.Log("GraphicShaderType: " + SystemInfo.graphicsDeviceType);
        Debug.Log("SupportImageEffects: " + SystemInfo.supportsImageEffects);
        Debug.Log("SupportRenderTextures: " + SystemInfo.supportsRenderTextures);

        if ( Application.isMobilePlatform ) {
            if ( null != ValuePotionManager.instance ) {
                Debug.LogFormat("Value Potion Android Client ID : {0}", VersionConfig.vpAndroidClientId);
                Debug.LogFormat("Value Potion iOS Client ID : {0}", VersionConfig.vpiOSClientId);

                // The client IDs and secret keys are copied from VersionConfig before Initialize,
                // which needs them.
                ValuePotionManager.instance.Android_ClientId = VersionConfig.vpAndroidClientId;
                ValuePotionManager.instance.Android_SecretKey = VersionConfig.vpAndroidSecretKey;
                ValuePotionManager.instance.iOS_ClientId = VersionConfig.vpiOSClientId;
                ValuePotionManager.instance.iOS_SecretKey = VersionConfig.vpiOSClientSecretKey;
                 
                ValuePotionManager.Initialize();
                ValuePotionManager.OnOpenInterstitial += this.OnOpenInterstitialHandler;
                ValuePotionManager.OnCloseInterstitial += this.OnCloseInterstitialHandler;
                ValuePotionManager.OnFailToOpenInterstitial += this.OnFailToOpenInterstitialHandler;
            } else {
                Debug.LogError("ValuePostion prefab NOT found.");
            }
            
            UnityHelper.SetActive(this.uiRoot, true);
            kSingletonPersistent<DevicePushManager>.Instance.RegisterForRemoteNotifications();

            Debug.Log("Device Push Manager start");
        }
        
        // Reset so that the flag means only accounts created during this run.
        Global.Account.createdAccount = false;

        string appversion = string.Empty;
        // Mobile builds show VersionConfig.version, and every other platform shows the bundle
        // version.
        if (Application.isMobilePlatform) {
            appversion = VersionConfig.version;
        } else {
            appversion = CurrentBundleVersion.version;
        }

        // Language string 10007 is a format string filled in with the app version.
        Util_NGUI.Label_SetText(versionText, kSingletonPersistent<TableManager>.Instance.GetLanguageString(10007u), new object[] { appversion});
        Util_NGUI.Label_SetText(this.copyRight, kSingletonPersistent<TableManager>.Instance.GetLanguageString(20004u));

        Global.GetVersionInfo(ref this.versionInfo);

        Lobby.inPointsMap = false;

        // The result is ignored, so authentication starts even when the login server could not be
        // chosen.
        StartCoroutine(set_login_server_coroutine(result => {
            StartCoroutine(AuthenticateCoroutine(OnAuthenticate));
        }));

        ValuePotionManager.TrackEvent("LogInStatus", "Start", string.Empty, 1.0);
    }

    /// <summary>
    /// Shows the touch-to-start prompt whether or not authentication succeeded.
    /// </summary>
    private void OnAuthenticate(bool isAuthenticated) {
        uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.TouchToStart, true);
        uiLoadingCheck.ShowTouchButton();

        ValuePotionManager.TrackEvent("LogInStatus", "Finish", string.Empty, 1.0);
    }
    
    /// <summary>
    /// Push-registration results are received only while this component is enabled.
    /// </summary>
    protected void OnEnable() {
        NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;
    }
    
    protected void OnDisable() {
        NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
    }
    
    /// <summary>
    /// New delegates for the same method and target compare equal, so these removals match the
    /// subscriptions made in Awake.
    /// </summary>
    private void OnDestroy(){
        EventMan.sRemoveEvent(Global.EvMan_Login_Completed, new EventMan.EVENT(this.OnEvMan_Login_Completed));
        EventMan.sRemoveEvent(Global.EvMan_Login_Failed, new EventMan.EVENT(this.OnEvMan_Login_Failed));
        EventMan.sRemoveEvent(Global.EvMan_UpdateItemInfo, new EventMan.EVENT(this.OnEvMan_UpdateItemInfo));
        EventMan.sRemoveEvent(Global.EvMan_SHOP_INFO, new EventMan.EVENT(this.OnEvMan_ShopInfo));
        EventMan.sRemoveEvent(Global.EvMan_Friend_Info, new EventMan.EVENT(this.OnEvMan_FriendInfo));
        kSingletonPersistent<PlayGamesManager>.Instance.onSignIn -= OnGoogleSignedInCallback;

        if(Application.isMobilePlatform){
            ValuePotionManager.OnOpenInterstitial -= this.OnOpenInterstitialHandler;
            ValuePotionManager.OnFailToOpenInterstitial -= this.OnFailToOpenInterstitialHandler;
            ValuePotionManager.OnCloseInterstitial -= this.OnCloseInterstitialHandler;
        }
    }
    
    /// <summary>
    /// Shows a popup for exceptions only, using the condition and the first line of the stack
    /// trace. For "A\nB" the popup shows "A". When there is no newline, or it is the first
    /// character, the whole trace is used.
    /// </summary>
    private static void HandleException(string condition, string stackTrace, LogType type){
        if(type == LogType.Exception){
            int endOfLine = stackTrace.IndexOf("\n");
            
            string exceptionDesc;
            if(endOfLine > 0){
                exceptionDesc = stackTrace.Substring(0, endOfLine);
            } else{
                exceptionDesc = stackTrace;
            }
            
            UI_PopupManager.sOpenMessagePopupInTitle("Unhandled Exception", string.Format("{0}{2}{1}", condition, exceptionDesc, Environment.NewLine), null, string.Empty, null);
        }
    }
    
    private void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error){
        // Check if token is non-empty.
        if(!string.IsNullOrEmpty(_deviceToken)){
            this.pushServiceRegistered = true;
            this.pushToken = _deviceToken;
        }
    }
    
    /// <summary>
    /// Queries the version server like login_to_version_server_coroutine, then on non-mobile
    /// platforms calls OnInitFailed(0). That opens no error popup but runs KakaoAuthorized(false),
    /// which shows either the contract popup or the login prompt.
    /// </summary>
    private IEnumerator ConnectToVersionServer(){
        ServerRequest<ServerInfoReq, ServerInfoRes> serverRequest = new ServerRequest<ServerInfoReq, ServerInfoRes>();
        serverRequest.req.ClientVersion = versionInfo.VC.ToString();
        
        yield return serverRequest.Send();

        Debug.LogFormat("ServerRequest<ServerInfoReq, ServerInfoRes>.IsSuccess() : {0}", serverRequest.IsSuccess());
        
        // is request success?
        if (serverRequest.IsSuccess()) {
            Debug.LogFormat("IsReview : {0}, LoginServerAddr : {1}", serverRequest.res.IsReview, serverRequest.res.LoginServerAddr);
            Global.isReviewServer = (serverRequest.res.IsReview == 1);
            NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, serverRequest.res.LoginServerAddr);
            
            if (Application.isMobilePlatform) {
            } else {
                this.OnInitFailed(0);
            }
        } else {
            UI_PopupManager.sOpenMessagePopupInTitle(10016u, 785u, this.gameObject, string.Empty, "OnServerStatusMsgBoxOk");
        }
    }
    
    /// <summary>
    /// Starts a login by player choice. A mobile review login uses the stored guest UUID,
    /// generating and saving one when it is 0, so later runs reuse it. On non-mobile platforms the
    /// last login user ID is reused, and nothing is sent when there is none.
    /// </summary>
    public void StartConnectToServer(bool isReviewLogIn){
        Global.account.isReviewAccount = isReviewLogIn;
        this.isReviewLogIn = isReviewLogIn;
        
        UnityHelper.SetActive(this.reviewLogInButton, false);
        UnityHelper.SetActive(this.uiContractPopup, false);
        
        if(Application.isMobilePlatform){
            if(isReviewLogIn){
                long guestGameId = Global.accountPrefs.UUID;
                
                if (guestGameId == 0){
                    guestGameId = GuestLoginIdGenerator.Generate();
                    Global.accountPrefs.UUID = guestGameId;  
                }
                
                NetworkManager.single.SendGameLogin(guestGameId, this.versionInfo);
            } else{
                this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Kakao_Auth, true);
            }
        } else{
            if(Global.accountPrefs.LastLoginUserId.HasValue){
                long gameId = Global.accountPrefs.LastLoginUserId.Value;
            
                this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_Auth, true);
                
                if(null != NetworkManager.single){
                    NetworkManager.single.SendGameLogin(gameId, versionInfo);
                }
            }
        }
    }
    
    // ValuePotion Event Handlers Begin
    
    public void OnOpenInterstitialHandler(string placement){
        Debug.Log("OnOpenInterstitialHandler( " + placement + " )");
    }
    
    public void OnCloseInterstitialHandler(string location){
        Debug.Log("OnCloseInterstitialHandler( " + location + " )");
        this.isOpenedNoticeInterstitial = true;
    }
    
    public void OnFailToOpenInterstitialHandler(string placement, string errorMessage){
        Debug.Log("OnFailToOpenInterstitialHandler( " + placement + " ) : " + errorMessage);
        this.isOpenedNoticeInterstitial = true;
    }
    
    // ValuePotion Event Handlers End
    
    private void SetVersionInfo(){
        Global.GetVersionInfo(ref this.versionInfo);
    }
    
    /// <summary>
    /// Called by the contract popup; once isContracted is set, the failure handlers stop showing
    /// the popup again.
    /// </summary>
    private void OnContractFinish(){
        UnityHelper.SetActive(this.uiContractPopup, false);
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.UseKakaoLogin, true);
        this.isContracted = true;
    }
    
    /// <summary>
    /// Success clears the review-account flag and hides the review button. Failure shows the review
    /// button according to the server and shows the contract popup only if the contract has not
    /// been accepted yet.
    /// </summary>
    private void KakaoAuthorized(bool _authorized){
        if(_authorized){
            this.isAuth = true;
            Global.account.isReviewAccount = false;
            UnityHelper.SetActive(this.reviewLogInButton, false);
            this.OnKakaoGameUserInfo();
        } else{
            UnityHelper.SetActive(this.reviewLogInButton, Global.isReviewServer);
            
            if(this.isContracted){
                this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.UseKakaoLogin, true);
                UnityHelper.SetActive(this.uiContractPopup, false);
            } else{
                this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.UseContractCheck, false);
                UnityHelper.SetActive(this.uiContractPopup, true);
            }
        }
    }
    
    /// <summary>
    /// The OK button calls OnReviewLogInOK, which starts a review login through
    /// StartConnectToServer(true).
    /// </summary>
    public void OnClick_ReviewLogIn(){
        string caption = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u);
        string content = kSingletonPersistent<TableManager>.Instance.GetLanguageString(26046u);
        UI_PopupManager.sOpen_YesNoMessagePopupInTitle(caption, content, this.gameObject, "OnReviewLogInOK", "OnReviewLogInNo", null);
    }
    
    private void OnReviewLogInOK(){
        this.StartConnectToServer(true);
        UI_PopupManager.sClose();
    }
    
    private void OnReviewLogInNo(){
        UI_PopupManager.sClose();
    }
    
    public void OnClick_KakaoLogin(){
        this.OnKakaoLogin();
    }
    
    private void OnKakaoLogin(){
        Debug.Log("OnKakaoLogin()");
    }
    
    private void OnKakaoGameUserInfo(){
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Kakao_LocalUser, true);
    }
    
    /// <summary>
    /// When the auth callback runs, a stored last-login ID that differs from the stored UUID leads
    /// to a game login; otherwise createAccount is set and an account is created afterwards. For
    /// example, last ID 42 with UUID 42 creates an account.
    /// </summary>
    private IEnumerator OnSendKakaoAuth(){
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_Auth, true);
        
        bool createAccount = false;
        yield return this.StartCoroutine(this.cSendKakaoAuth(delegate(bool isSucceed) {
            uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_Auth, true);

            Debug.LogFormat("Title.OnEvent_GameServerAuth -> Global.accountPrefs.UserId : {0}", Global.accountPrefs.LastLoginUserId);
            
            if (Global.accountPrefs.LastLoginUserId.HasValue) {
                long gameId = Global.accountPrefs.LastLoginUserId.Value;
                
                Debug.LogFormat("LastLoginUserId : {0}, UUID : {1}", gameId, Global.accountPrefs.UUID);
                
                if (Global.accountPrefs.UUID != gameId) {
                    if (null != NetworkManager.single) {
                        NetworkManager.single.SendGameLogin(gameId, versionInfo);
                    }
                } else {
                    createAccount = true;
                }
            } else {
                createAccount = true;
            }
        }));

        if (createAccount) {
            yield return this.StartCoroutine(this.cCreateAccount());
        }
        
        yield break;
    }
    
    public void OnAnimationEvent(AnimationEvent animEvent) {
        if (animEvent.stringParameter == "play_video") {

        }
    }
    
    /// <summary>
    /// The tapped button is disabled first so that repeated taps cannot spawn another transition.
    /// </summary>
    public void Goto_Lobby(){
        if (null != UIButton.current) {
            Util_NGUI.Button_SetEnable(UIButton.current, false);
        }
        
        GameObject obj = ResourcesManager.Instantiate(this.uiLoadingCloudPrefab);
        
        if (null != obj) {
            UI_LoadingCloud loadingCloud = obj.GetComponent<UI_LoadingCloud>();
            
            if (null != loadingCloud) {
                loadingCloud.Init(UI_LoadingCloud.eEffectType.Cloud_In);
            }
        }
    }
    
    private IEnumerator cSendKakaoAuth(Action<bool> resultCallback){
        yield break;
    }
    
    /// <summary>
    /// Handles a successful login-server result sent through EventMan. It sets the analytics user
    /// on Android, marks the session as logged in, starts the alive check, and loads feature config
    /// with the last login ID, or 0 when there is none.
    /// </summary>
    private void OnEvMan_Login_Completed(UnityEngine.Object param, UnityEngine.Object param2){
        Debug.Log("Login Success");

        if ( Application.platform == RuntimePlatform.Android ) {
            ValuePotionManager.instance.Android_ClientId = VersionConfig.vpAndroidClientId;
            ValuePotionManager.instance.Android_SecretKey = VersionConfig.vpAndroidSecretKey;
            ValuePotionManager.SetUserId(Global.account.userInfo.UID.ToString());
            ValuePotionManager.SetUserServerId("Development");
            ValuePotionManager.SetUserBirth(string.Empty);
            ValuePotionManager.SetUserGender(string.Empty);
            ValuePotionManager.SetUserLevel(Global.account.userInfo.Level);
            ValuePotionManager.SetUserAccountType("kakao");
        }

        Global.Account.login = true;
        Global.Account.firstUserInfoUpdated = true;
        
        if(null != NetworkManager.single){
            NetworkManager.single.CreateUserAliveCheckManager();
        }
        
        long userId = Global.accountPrefs.LastLoginUserId.GetValueOrDefault();
        this.StartCoroutine(this.LoadFeatureConfig(userId));
    }
    
    /// <summary>
    /// Same cache and version steps as download_resources_coroutine, but it returns early when
    /// patching is off, starts the download without waiting, and passes gameLogIn true so that
    /// success calls SendGameLogin(uid).
    /// </summary>
    private IEnumerator LoadFeatureConfig(long uid){
        yield return this.StartCoroutine(this.load_feature_config_coroutine());

        if(!Global.patchEnabled){
            yield break;
        }

        if(AssetBundleManager.Instance.IsInvalidCache(Global.patchVersion, Global.patchDownloadUrl)){
            AssetBundleManager.Instance.CleanCache();
        }
        
        if(AssetBundleManager.Instance.IsOlderVersion(Global.patchVersion)){
            // Download resources
            if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
                UI_PopupManager.sOpen_YesNoMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(19000u), this.gameObject, "StartPatchResources", "DownloadCancel", true);
            } else{
                this.StartCoroutine(this.PatchResources(uid, true));
            }
        } else{
            this.StartCoroutine(this.LoadResources(uid, true));
        }
    }
    
    /// <summary>
    /// Handler for the carrier-network confirmation popup; it patches with gameLogIn true, so
    /// success also sends a game login.
    /// </summary>
    private void StartPatchResources(){
        UI_PopupManager.sClose();
        long userId = Global.accountPrefs.LastLoginUserId.GetValueOrDefault();
        this.StartCoroutine(this.PatchResources(userId, true));
    }
    
    public void SendLoginServerLogin(long uid, VerInfo versionInfo){
        this.StartCoroutine(this.cLogin(uid, versionInfo));
    }
    
    /// <summary>
    /// Sends the login request through Util_Protocol and handles the result like the EventMan
    /// handlers. Code 501 creates an account if none was created in this run, otherwise shows
    /// message 26028, on both platform branches. Code 702 points to the store, and other codes are
    /// shown as language strings.
    /// </summary>
    private IEnumerator cLogin(long uid, VerInfo versionInfo){
        Debug.Log("Login...");

        LoginReq req = new LoginReq();
        req.Ver = versionInfo;
        
        var protocol = Util_Protocol.ProtocolBaseGet<Protocol_LOGIN, LoginReq, LoginRes>.Send(req, null);

        yield return protocol.WaitForPacket();

        if(protocol.IsSucceed()){
            Debug.Log("Login Success");

            if ( Application.platform == RuntimePlatform.Android ) {
                ValuePotionManager.instance.Android_ClientId = VersionConfig.vpAndroidClientId;
                ValuePotionManager.instance.Android_SecretKey = VersionConfig.vpAndroidSecretKey;
                ValuePotionManager.SetUserId(Global.account.userInfo.UID.ToString());
                ValuePotionManager.SetUserServerId("Development");
                ValuePotionManager.SetUserBirth(string.Empty);
                ValuePotionManager.SetUserGender(string.Empty);
                ValuePotionManager.SetUserLevel(Global.account.userInfo.Level);
                ValuePotionManager.SetUserAccountType("kakao");
            }

            Global.Account.login = true;
            Global.Account.firstUserInfoUpdated = true;
            if(null != NetworkManager.single){
                NetworkManager.single.CreateUserAliveCheckManager();
            }
            
            long userId = Global.accountPrefs.LastLoginUserId.GetValueOrDefault();
            this.StartCoroutine(this.LoadFeatureConfig(userId));
        } else{
            Global.Account.login = false;

            Protocol_LOGIN protocol_login = protocol;

            if(null != protocol_login){
                if(protocol_login.returnCode == 501){
                    if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_CreateAccount, true);
                        
                        if(!Global.Account.createdAccount){
                            // Account creation returns before the review button and contract popup
                            // are restored; OnEvent_CreatreAccount restores them if creation
                            // fails.
                            this.StartCoroutine(this.cCreateAccount());
                            yield break;
                        } else{
                            UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26028u), null, string.Empty, null);
                        }
                    } else{
                        if(!Global.Account.createdAccount){
                            this.StartCoroutine(this.cCreateAccount());
                            yield break;
                        } else{
                            UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26028u), null, string.Empty, null);
                        }
                    }
                } else if(protocol_login.returnCode == 702){
                    UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26032u), this.gameObject, "OpenStoreLink", null);
                } else{
                    UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)protocol_login.returnCode), null, string.Empty, null);
                }
            }
            UnityHelper.SetActive(this.reviewLogInButton, Global.isReviewServer);
            UnityHelper.SetActive(this.uiContractPopup, !this.isContracted);
        }
    }
    
    /// <summary>
    /// Prepares the same tables, user info and push tags as login_to_game_server_coroutine, but
    /// hands the login to NetworkManager, whose results come back through the EventMan handlers.
    /// </summary>
    private void SendGameLogin(long gameId) {
        TableManager tableMgr = TableManager.SafeInstance;

        Global.ParseAndMyUserInfo();
       
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_ItemInfo, true);
        kSingleton<LobbyNewActiveDataManager>.Instance.Init();

        OneSignal.SendTag("Platform", Application.platform.ToString());
        OneSignal.SendTag("UserType", "Service");
        OneSignal.SendTag("PushEnabled", Global.accountPrefs.PushMessageEnabled.ToString());
        OneSignal.SendTag("NightPushEnabled", Global.accountPrefs.NightPushMessageEnabled.ToString());

        if(null != NetworkManager.single){
            NetworkManager.single.SendGameServerLogin(gameId);
        }
    }
    
    /// <summary>
    /// Expects progress as a fraction from 0 to 1. Adding 0.009 before truncating keeps float error
    /// from showing a lower number: if 0.57 * 100 comes out as 56.999, the label still reads 57%,
    /// and 0.995 reads 100%.
    /// </summary>
    private void UpdatePatchProgress(float progress){
        if(this.lastPatchProgress < progress){
            this.lastPatchProgress = progress;
            
            if(this.uiLoadingCheck != null){
                this.uiLoadingCheck.UpdateProgressBar(progress);
                this.uiLoadingCheck.SetProgressBarText(string.Format("{0}%", (int)((progress + 0.009f) * 100f)));
            }
        }
    }
    
    /// <summary>
    /// Downloads patch bundles with a visible progress bar. Success optionally starts the game
    /// login, a download failure offers DownloadRetry, and a cache failure offers
    /// ClearCacheAndRestart. The bar is hidden when the download coroutine ends.
    /// </summary>
    private IEnumerator PatchResources(long uid, bool gameLogIn = true){
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.PatchData_Check, true);
        this.uiLoadingCheck.ShowProgressBar(true);
        // A retried download starts its progress over.
        this.lastPatchProgress = 0f;
        this.UpdatePatchProgress(0f);

        Action<DownloadResult> resultCallback = delegate(DownloadResult result) {
            switch(result) {
                case DownloadResult.Success:
                    if(gameLogIn){
                        this.SendGameLogin(uid);
                    }
                    
                    break;
                case DownloadResult.FailedToDownload:
                    UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(19001u), this.gameObject, "DownloadRetry", true);
                    
                    break;
                case DownloadResult.FailedToLoadFromCache:
                    UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(19002u), this.gameObject, "ClearCacheAndRestart", true);
                    
                    break;
            }
        };
        
        string platformName = "Android";

        // When patching is disabled no download runs, so resultCallback never fires and no game
        // login is sent.
        if(Global.patchEnabled){
            yield return this.StartCoroutine(AssetBundleManager.Instance.Download(platformName, Global.patchDownloadUrl, Global.patchVersion, platformName, this.UpdatePatchProgress, resultCallback));
        }
        
        this.uiLoadingCheck.ShowProgressBar(false);
        yield break;
    }
    
    /// <summary>
    /// Retries the patch with gameLogIn true, using the last login ID or 0.
    /// </summary>
    private void DownloadRetry(){
        UI_PopupManager.sClose();
        long userId = Global.accountPrefs.LastLoginUserId.GetValueOrDefault();
        this.StartCoroutine(this.PatchResources(userId, true));
    }
    
    /// <summary>
    /// Clears the downloaded bundles and reloads the splash scene, which restarts the flow from the
    /// beginning.
    /// </summary>
    private void ClearCacheAndRestart(){
        AssetBundleManager.Instance.CleanCache();
        
        SceneManager.LoadScene(new SceneSplashImage());
    }
    
    private void DownloadCancel(){
        GlobalFunction.ApplicationQuit();
    }
    
    /// <summary>
    /// Loads the current bundles through the same downloader with progress updates but without
    /// showing the progress bar, and runs whether or not patching is enabled.
    /// </summary>
    private IEnumerator LoadResources(long uid = 0, bool gameLogIn = true){
        Action<DownloadResult> resultCallback = delegate(DownloadResult result) {
            switch(result) {
                case DownloadResult.Success:
                    if(gameLogIn){
                        this.SendGameLogin(uid);
                    }
                    
                    break;
                case DownloadResult.FailedToLoadFromCache:
                    UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(19002u), this.gameObject, "ClearCacheAndRestart", true);
                    break;
            }
        };
        
        string platformName = "Android";
        
        yield return this.StartCoroutine(AssetBundleManager.Instance.Download(platformName, Global.patchDownloadUrl, Global.patchVersion, platformName, this.UpdatePatchProgress, resultCallback));
    }
    
    /// <summary>
    /// Handles a failed login sent through EventMan with the same code handling as the failure
    /// branch of cLogin; param has to be the Protocol_LOGIN that failed.
    /// </summary>
    private void OnEvMan_Login_Failed(UnityEngine.Object param, UnityEngine.Object param2){
        Global.Account.login = false;

        Protocol_LOGIN protocol_login = (Protocol_LOGIN)param;
        
        if(null != protocol_login){
            if(protocol_login.returnCode == 501){
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
                    this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Game_CreateAccount, true);
                    
                    if(!Global.Account.createdAccount){
                        this.StartCoroutine(this.cCreateAccount());
                        return;
                    } else{
                        UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26028u), null, string.Empty, null);
                    }
                } else{
                    if(!Global.Account.createdAccount){
                        this.StartCoroutine(this.cCreateAccount());
                        return;
                    } else{
                        UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26028u), null, string.Empty, null);
                    }
                }
            } else if(protocol_login.returnCode == 702){
                UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString(26032u), this.gameObject, "OpenStoreLink", null);
            } else{
                UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)protocol_login.returnCode), null, string.Empty, null);
            }
        }
        UnityHelper.SetActive(this.reviewLogInButton, Global.isReviewServer);
        UnityHelper.SetActive(this.uiContractPopup, !this.isContracted);
    }
    
    private void OpenStoreLink(){
        Application.OpenURL("market://details?id=com.teltalio.bigfish");
    }
    
    /// <summary>
    /// OK handler of the server-status popup: the app cannot go on without a server, so it quits.
    /// </summary>
    private void OnServerStatusMsgBoxOk(){
        GlobalFunction.ApplicationQuit();
    }
    
    /// <summary>
    /// Sends an empty account-create request; the result is handled in OnEvent_CreatreAccount, and
    /// this coroutine only waits until the request reports bDone.
    /// </summary>
    private IEnumerator cCreateAccount(){
        AccountCreateReq accountCreateReq = new AccountCreateReq();
        
        Debug.LogFormat("Title.cCreateAccount -> Global.account.isReviewAccount : {0}", Global.account.isReviewAccount);
        Debug.LogFormat("isReviewLogIn : {0}", this.isReviewLogIn);
        
        Protocol_ACCOUNT_Create protocol = Util_Protocol.ProtocolBaseGet<Protocol_ACCOUNT_Create, AccountCreateReq, AccountCreateRes>.Send(accountCreateReq, new Util_Protocol.ProtocolBaseGet<Protocol_ACCOUNT_Create, AccountCreateReq, AccountCreateRes>.OnReciveDelegate(this.OnEvent_CreatreAccount));
        
        while(!protocol.bDone){
            yield return protocol.Wait();
        }
        
        yield break;
    }
    
    /// <summary>
    /// On success, createdAccount makes later 501 failures in this run show a message instead of
    /// creating another account, and the prefs are saved with GuestId cleared. On failure the
    /// return code is shown as a language string and the review button and contract popup come
    /// back.
    /// </summary>
    private void OnEvent_CreatreAccount(object protocol, bool success){
        if(success){
            Debug.Log("cCreateAccount Success");
            
            Global.Account.login = true;
            Global.Account.createdAccount = true;
            Global.accountPrefs.GuestId = false;
            Global.accountPrefs.Save();
            
            ValuePotionManager.TrackEvent("Account", "New", string.Empty, 1.0);
        } else{
            Protocol_ACCOUNT_Create protocol_account_create = protocol as Protocol_ACCOUNT_Create;
            
            if(null != protocol_account_create){
                UI_PopupManager.sOpenMessagePopupInTitle(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016u), kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)protocol_account_create.returnCode), null, string.Empty, null);
            }

            UnityHelper.SetActive(this.reviewLogInButton, Global.isReviewServer);
            UnityHelper.SetActive(this.uiContractPopup, !this.isContracted);
        }
    }
    
    private void OnEvMan_UpdateItemInfo(UnityEngine.Object param, UnityEngine.Object param2){
        Protocol_ITEM_Info protocol_item_info = (Protocol_ITEM_Info)param;
        
        if(null != protocol_item_info){
            Debug.Log("ItemInfo Success");
        }
    }
    
    private void OnEvMan_ShopInfo(UnityEngine.Object param, UnityEngine.Object param2){
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
        }
    }
    
    public void OnRegisteredFriendSuccess(){
    }
    
    /// <summary>
    /// A failed friend registration still goes on to the touch-to-start prompt.
    /// </summary>
    public void OnRegisteredFriendFailed(){
        this.OnEvMan_FriendInfo(null, null);
    }
    
    /// <summary>
    /// Final step of the event-driven path: the player can now tap to start.
    /// </summary>
    private void OnEvMan_FriendInfo(UnityEngine.Object param, UnityEngine.Object param2){
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.TouchToStart, true);
        this.uiLoadingCheck.ShowTouchButton();
    }
    
    public void OnOpenDevelopPopup(){
        this.isDevPopupOpen = true;
        
        // Only one develop popup is created; its connect button closes it through
        // OnCloseDevelopPopup.
        if(null == this.uiDevelopPopup){
            this.uiDevelopPopup = UI_DevelopPopup.CreatePopup(this.uiRoot);
            
            if(null != this.uiDevelopPopup){
                this.uiDevelopPopup.SetVersionInfo(this.versionInfo);
                this.uiDevelopPopup.SetOnConnectButton(this.OnCloseDevelopPopup);
            }
        }
    }
    
    public void OnCloseDevelopPopup(){
        if(null != this.uiDevelopPopup){
            // The edited version info is read before the popup is destroyed, and clearing
            // isDevPopupOpen ends the wait in DEVELOPMENT_BUILD.
            this.versionInfo = this.uiDevelopPopup.GetVersionInfo();

            UnityHelper.DestroyObject(this.uiDevelopPopup.gameObject, false);
            this.uiDevelopPopup = null;
        }
        
        this.isDevPopupOpen = false;
    }
    
    private IEnumerator cRequestMe(){
        bool isFinished = false;
        while(!isFinished){
            yield return null;
        }
    }
    
    private IEnumerator cRequestProfile(){
        bool isFinished = false;
        while(!isFinished){
            yield return null;
        }
    }
    
    /// <summary>
    /// Reports false and runs KakaoAuthorized(false) when the user is not registered; otherwise it
    /// runs the me and profile requests in order and reports true.
    /// </summary>
    private IEnumerator cRequestInfoForKakao(Action<bool> callback){
        Debug.Log("cRequestInfoForKakao");

        bool isRegisteredMe = false;
        yield return this.StartCoroutine(this.CheckKakaoRegisterdMe(delegate(bool result) {
            isRegisteredMe = result;
        }));
        
        if(!isRegisteredMe){
            this.KakaoAuthorized(false);
            
            if(null != callback){
                callback(false);
            }
            
            yield break;
        }
        
        this.uiLoadingCheck.SetCommentType(UI_LoadingCheck.eCommentType.Kakao_LocalUser, true);
        yield return this.StartCoroutine(this.cRequestMe());
        yield return this.StartCoroutine(this.cRequestProfile());

        if(null != callback){
            callback(true);
        }
        
        yield break;
    }
    
    private IEnumerator CheckKakaoRegisterdMe(Action<bool> callback){
        yield break;
    }
    
    public void OnInitSuccess(){
        Debug.Log("OnInitSuccess()");
    }
    
    public void OnInitFailed(int errorCode){
        // Code 0 skips the error popup but still resets the login UI.
        if(errorCode != 0){
            UI_PopupManager.sOpenKakaoMessagePopup(errorCode, null);
        }
        
        this.KakaoAuthorized(false);
    }
    
    public void OnLoginSuccess(){
        Debug.Log("OnLoginSuccess");
        this.KakaoAuthorized(true);
    }
    
    public void OnLoginFailed(int errorCode){
        Debug.LogFormat("OnLoginFailed : {0}", errorCode);
        
        this.KakaoAuthorized(false);
        
        // Code 2 resets the UI without an error popup.
        if(errorCode == 2){
            return;
        }
        
        UI_PopupManager.sOpenKakaoMessagePopup(errorCode, null);
    }
    
    public void OnRequestMeSuccess(){
    }
    
    public void OnRequestTalkProfileFailed(){
        this.StartCoroutine(this.OnSendKakaoAuth());
    }

    /// <summary>
    /// Re-evaluated on every read, so DEVELOPMENT_BUILD's wait also ends if the server URL becomes
    /// fixed.
    /// </summary>
    protected bool developmentBuild{
        get{
            return !VersionConfig.IsServerUrlFixed();
        }
    }
    
    /// <summary>
    /// Chooses the login server in the same three ways as set_login_server_coroutine, but keeps the
    /// result. After a success on mobile that is not a review login, it runs the info request and
    /// then the auth step.
    /// </summary>
    private IEnumerator START_CONNECTION_SEQUENCE(){
        Debug.Log("START_CONNECTION_SEQUENCE");
        
        bool developmentBuild = !VersionConfig.IsServerUrlFixed();
        bool succeed = false;
        Debug.Log("developmentBuild : " + developmentBuild);
        
        if(developmentBuild){
            yield return this.StartCoroutine(this.DEVELOPMENT_BUILD(delegate(bool success) {
                Debug.Log("success : " + success);
                succeed = success;
            }));
        } else if(Application.platform == RuntimePlatform.IPhonePlayer){
            yield return this.StartCoroutine(this.login_to_version_server_coroutine(delegate(bool success, int returnCode) {
                Debug.Log("success : " + success);
                succeed = success;
                if(!success){
                    UI_PopupManager.sOpenMessagePopupInTitle(10016u, 785u, this.gameObject, string.Empty, "OnServerStatusMsgBoxOk");
                }
            }));
        } else{
            NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, VersionConfig.serverUrl);
            succeed = true;
        }
        
        Debug.Log("succeed : " + succeed);
        Debug.Log("isReviewLogIn : " + this.isReviewLogIn);
        
        if(succeed && !this.isReviewLogIn && Application.isMobilePlatform){
            yield return this.StartCoroutine(this.cRequestInfoForKakao(delegate(bool success) {
                succeed = success;
            }));
            
            if(succeed){
                yield return this.StartCoroutine(this.OnSendKakaoAuth());
            }
        }
    }
    
    /// <summary>
    /// Reports true when the develop popup was closed, and false when the wait ended because the
    /// server URL became fixed while the popup was still open.
    /// </summary>
    private IEnumerator DEVELOPMENT_BUILD(Action<bool> callback){
        Debug.Log("DEVELOPMENT_BUILD");
        this.OnOpenDevelopPopup();

        while(this.developmentBuild && this.isDevPopupOpen){
            yield return null;
        }
        
        if(null != callback){
            callback(!this.isDevPopupOpen);
        }
        
        yield break;
    }
    
    /// <summary>
    /// Logs into the login server without error popups; on success it stores the session key,
    /// server address and patch settings. Unlike login_to_login_server_coroutine it leaves
    /// Global.patchEnabled unchanged, and an exception while applying the response turns success
    /// into false.
    /// </summary>
    private IEnumerator CONNECT_TO_LOGIN_SERVER(Action<bool, int> callback){
        Debug.Log("CONNECT_TO_LOGIN_SERVER");
        
        long? uid = null;
        
        if(Global.accountPrefs.LastLoginUserId.HasValue){
            uid = Global.accountPrefs.LastLoginUserId.Value;
            Debug.Log("Global.accountPrefs.LastLoginUserId");
        } else if(this.isReviewLogIn){
            Debug.Log("Global.accountPrefs.UUID : " + Global.accountPrefs.UUID);
            uid = Global.accountPrefs.UUID;
            
            // A UUID of 0 means no guest ID has been stored yet, so one is generated and saved for
            // later runs.
            if(uid == 0L){
                uid = GuestLoginIdGenerator.Generate();
                Debug.Log("GuestLoginIdGenerator.Generate");
                Global.accountPrefs.UUID = uid.Value;
            }
        } else{
            Debug.Log("Global.account.KakaoID");
        }
        
        Debug.Log("uid : " + uid);
        ServerRequest<LoginReq, LoginRes> serverRequest = new ServerRequest<LoginReq, LoginRes>();
        serverRequest.openErrorMsgBoxWhenReqFailed = false;
        
        serverRequest.req.Ver = this.versionInfo;
        
        yield return serverRequest.Send();
        
        bool success = serverRequest.IsSuccess();
        if(success){
            Global.fishingSlot.AllRemove();
            
            try {
                Global.loginKey = serverRequest.res.LoginKey;
                NetworkManager.SetServerAddress(serverRequest.res.ServerAddr);
                
                if(serverRequest.res.Patch != null){
                    Global.patchVersion = serverRequest.res.Patch.Ver;
                    Global.patchDownloadUrl = serverRequest.res.Patch.URL;
                } else{
                    Global.patchVersion = 1;
                    Global.patchDownloadUrl = "ftp://patch-server.example";
                }
            } catch(Exception exception) {
                Debug.LogError(exception);
                success = false;
            }
        } else{
            Global.Account.login = false;
        }
        
        if(null != callback){
            callback(success, serverRequest.GetReturnCode());
        }
        
        yield break;
    }
    #region Nested type: eLoginState

    /// <summary>
    /// Type_End is 2, the number of real states (0 and 1); None sits below them at -1.
    /// </summary>
    public enum eLoginState {
        None = -1,
        KakaoLogin = 0,
        GameLogin = 1,
        Type_End = 2
    }
    #endregion
}
