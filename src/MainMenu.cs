/*
 * Drives the main menu: StartMenu does per-session setup, EnableMenu loads the ad configuration,
 * starts icon downloads and subscribes to social events, UpdateMenu handles the back key and
 * advances an animation timer, and GuiMenu draws the buttons on every GUI pass. Ad settings come
 * from a JSON string saved in PlayerPrefs or, if none is saved, from an embedded default, and are
 * kept in shared GameData fields. Buttons change screens only by writing
 * GameStates.CURRENT_GAME_STATE and GameData fields. Sign-in is asynchronous: the leaderboard and
 * achievement buttons store a target in socialRedirect, and onFirstLoginCallback opens that screen
 * when the login event arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : BaseMenuControl
{

    public Texture logoTexture;
    public GUIStyle button;
    public GUIStyle leaderboardBtn;
    public GUIStyle achBtn;
    public GUIStyle racerBtn;
    public GUIStyle copBtn;

    public GUIStyle inhouseButton;
    public GUIStyle googleBtn;
    /// <summary>
    /// Holds which screen to open after sign-in completes: 0 for leaderboards, 1 for achievements.
    /// It is set just before GooglePlusHelper.Login and read in onFirstLoginCallback.
    /// </summary>
    private int socialRedirect;
    public AdvertiseItem inhouseAdItem;
    // The icons downloaded last, destroyed when the next download replaces them.
    private Texture2D inhouseIcon, inhouseIconHoover;

    /// <summary>
    /// Static, so it outlives this component and the social SDK is initialized at most once per
    /// process, even if StartMenu runs again.
    /// </summary>
    private static bool isFbInit = false;

    public override void StartMenu()
    {
        // Marks a new session in shared state for other code to read.
        GameData.newSession = true;

        Everyplay.SetDisableSingleCoreDevices(true);
        Everyplay.Initialize();

        if (GameData.isSocialEnabled)
        {
            // The invitation list is only requested when social features are already enabled.
            GameData.CallAndroidMethodCurrentActivity("checkInvitationList", string.Empty);
        }
        if (GameData.isFacebookEnabled && !MainMenu.isFbInit)
        {
            // The flag is set before Init is called, so a repeated StartMenu never starts a second
            // initialization.
            MainMenu.isFbInit = true;
            FacebookHelper.getInstance().Init();
        }
    }


    /// <summary>
    /// The normal background is replaced only after the download succeeds. Until then, or when it
    /// fails, the style keeps its existing texture.
    /// </summary>
    IEnumerator DownloadInHouseIcon(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // Releases the texture from the previous download before its reference is overwritten.
            Destroy(inhouseIcon);
            inhouseIcon = www.texture;
            inhouseButton.normal.background = inhouseIcon;
        }
        // Runs on both the success and the error path.
        www.Dispose();
    }

    /// <summary>
    /// Same flow as DownloadInHouseIcon but for the hover state; the two downloads run
    /// independently and may finish in either order.
    /// </summary>
    IEnumerator DownloadInHouseIconHoover(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            Destroy(inhouseIconHoover);
            inhouseIconHoover = www.texture;
            inhouseButton.hover.background = inhouseIconHoover;
        }
        www.Dispose();
    }

    /// <summary>
    /// All work happens before the single yield, so StartCoroutine runs the socket exchange, both
    /// deserializations and the four injectAd calls in the calling frame. The reply's data payload
    /// is itself JSON and is parsed a second time into AdvertisePropertyHolder.
    /// </summary>
    IEnumerator sendServerSocket(ClientRequest clientreq)
    {
        WebScriptHelper web = new WebScriptHelper();

        ServerResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerResponse>(SynchronousSocketClient.Connect(clientreq));
        GameData.advertisePropertyHolder = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertisePropertyHolder>(resp.getData());
        web.injectAd(GameData.advertisePropertyHolder, "T");
        web.injectAd(GameData.advertisePropertyHolder, "B");
        web.injectAd(GameData.advertisePropertyHolder, "L");
        web.injectAd(GameData.advertisePropertyHolder, "R");
        yield return null;
    }
    void initAD()
    {
        // GetString returns an empty string when the key has never been saved, which selects the
        // default branch.
        string value = PlayerPrefs.GetString("ad_config");
        if (!value.Equals(string.Empty))
        {
            Debug.Log("loaded from disk");
            GameData.currentAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(value);
        }
        else
        {
            //If there is no save data, default config is set.
            Debug.Log("loaded from default");
            string defaultConfig = "{\"adverts\":[{\"advertise_type\":\"Banner\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"InterstailHome\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"Video\",\"display_status\":true,\"advertisers\":[{\"name\":\"Vungle\",\"init_id\":\"XDDGFFDCCDD\",\"display_status\":true,\"display_percentage\":100}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Reward\",\"display_status\":true,\"advertisers\":[{\"name\":\"Kiip\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true,\"soft_mode\":true,\"hard_mode\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"InHouse\",\"display_status\":false,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.hwracer&hl=tr\",\"inhouse_icon\":\"https://lh6.ggpht.com/4Fy17a7Cw9ftux4sMsBgUM6HoTPhq4Je4fOK-ajuwqCPuLLavUdRZ5sT-6Cu24RUdg=w96\",\"inhouse_icon_hoover\":\"https://lh6.ggpht.com/4Fy17a7Cw9ftux4sMsBgUM6HoTPhq4Je4fOK-ajuwqCPuLLavUdRZ5sT-6Cu24RUdg=w96\"}]},{\"advertise_type\":\"InHouseGameOver\",\"display_status\":true,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.isflashlight\",\"inhouse_icon\":\"https://lh4.ggpht.com/YlKJjgnltLyErvGv5uVadFiEdr-7l_HMsZc3XMxhvqfhJ5dwwQl76yTtvErZ8YkgbA=w300\",\"inhouse_icon_hoover\":\"https://lh4.ggpht.com/YlKJjgnltLyErvGv5uVadFiEdr-7l_HMsZc3XMxhvqfhJ5dwwQl76yTtvErZ8YkgbA=w300\"},{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.ktm\",\"inhouse_icon\":\"https://lh3.ggpht.com/uqFOLoscXaf-iL4w_bAkseHcbc81Ty21pkIyIM2kp98xLpHs9Z2G5r-Kp4g5jFaOKQ=w300\",\"inhouse_icon_hoover\":\"https://lh3.ggpht.com/uqFOLoscXaf-iL4w_bAkseHcbc81Ty21pkIyIM2kp98xLpHs9Z2G5r-Kp4g5jFaOKQ=w300\"}]}]}";
            // The parsed default is stored both as the default and as the current config.
            GameData.defaultAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(defaultConfig);
            GameData.currentAdConfig = GameData.defaultAdConfig;
        }
        // Drops every advertiser whose display status is false from both interstitial lists. For
        // example, a list whose advertisers have statuses true, true, false keeps only the first
        // two. Both types must exist in the config, because their results are used without a null
        // check.
        GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().RemoveAll(x => x.getDisplayStatus().Equals(false));
        GameData.currentAdConfig.getAdvertiseItemByType("InterstailHome").getAdvertiserItems().RemoveAll(x => x.getDisplayStatus().Equals(false));

        // The request is handed to the native side; the reply is not handled in this method.
        ClientRequest req = new ClientRequest(15);
        req.setPackageName("com.lanlevo.highwayracersvscops");
        req.setCommand(RequestCommand.ADVERTISE_CONFIG);
        sendToServer(req);
    }
    /// <summary>
    /// Loads the config the same way as initAD, but only filters the "Interstail" list, sends
    /// ADVERTISE_CODE with the page URL, and uses the socket coroutine instead of the Android
    /// bridge.
    /// </summary>
    void initADWebPlayer()
    {
        string value = PlayerPrefs.GetString("ad_config");
        if (!value.Equals(string.Empty))
        {
            Debug.Log("loaded from disk");
            GameData.currentAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(value);
        }
        else
        {
            //If there is no save data, default config is set.
            Debug.Log("loaded from default");
            string defaultConfig = "{\"adverts\":[{\"advertise_type\":\"Banner\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"InterstailHome\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"Video\",\"display_status\":true,\"advertisers\":[{\"name\":\"Vungle\",\"init_id\":\"XDDGFFDCCDD\",\"display_status\":true,\"display_percentage\":100}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Reward\",\"display_status\":true,\"advertisers\":[{\"name\":\"Kiip\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true,\"soft_mode\":true,\"hard_mode\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"InHouse\",\"display_status\":false,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.hwracer&hl=tr\",\"inhouse_icon\":\"https://lh6.ggpht.com/4Fy17a7Cw9ftux4sMsBgUM6HoTPhq4Je4fOK-ajuwqCPuLLavUdRZ5sT-6Cu24RUdg=w96\",\"inhouse_icon_hoover\":\"https://lh6.ggpht.com/4Fy17a7Cw9ftux4sMsBgUM6HoTPhq4Je4fOK-ajuwqCPuLLavUdRZ5sT-6Cu24RUdg=w96\"}]},{\"advertise_type\":\"InHouseGameOver\",\"display_status\":true,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.isflashlight\",\"inhouse_icon\":\"https://lh4.ggpht.com/YlKJjgnltLyErvGv5uVadFiEdr-7l_HMsZc3XMxhvqfhJ5dwwQl76yTtvErZ8YkgbA=w300\",\"inhouse_icon_hoover\":\"https://lh4.ggpht.com/YlKJjgnltLyErvGv5uVadFiEdr-7l_HMsZc3XMxhvqfhJ5dwwQl76yTtvErZ8YkgbA=w300\"},{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.ktm\",\"inhouse_icon\":\"https://lh3.ggpht.com/uqFOLoscXaf-iL4w_bAkseHcbc81Ty21pkIyIM2kp98xLpHs9Z2G5r-Kp4g5jFaOKQ=w300\",\"inhouse_icon_hoover\":\"https://lh3.ggpht.com/uqFOLoscXaf-iL4w_bAkseHcbc81Ty21pkIyIM2kp98xLpHs9Z2G5r-Kp4g5jFaOKQ=w300\"}]}]}";
            GameData.defaultAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(defaultConfig);
            GameData.currentAdConfig = GameData.defaultAdConfig;
        }
        GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().RemoveAll(x => x.getDisplayStatus().Equals(false));

        ClientRequest req = new ClientRequest(15);
        req.setPackageName("com.lanlevo.highwayracersvscops");
        req.setCommand(RequestCommand.ADVERTISE_CODE);
        req.setClientUrl(Application.absoluteURL);
        StartCoroutine(sendServerSocket(req));
    }

    public void sendToServer(ClientRequest clientReq)
    {
        // The request is serialized to JSON and passed as a string to the current Android
        // activity's "sendServer" method.
        GameData.CallAndroidMethodCurrentActivityStr("sendServer", Newtonsoft.Json.JsonConvert.SerializeObject(clientReq));
    }


    /// <summary>
    /// Phase of the in-house button's pulse; it grows by 15 per second in UpdateMenu and feeds a
    /// sine in GuiMenu.
    /// </summary>
    float inhouseAnimVal = 0;
    public override void EnableMenu()
    {
        // The ad config is reloaded on every enable, so a newly saved "ad_config" takes effect the
        // next time this menu opens.
        initAD();

        // Only the first in-house detail entry is used here and in GuiMenu, so a shown in-house
        // item needs at least one detail.
        inhouseAdItem = GameData.currentAdConfig.getAdvertiseItemByType("InHouse");
        if (inhouseAdItem != null && inhouseAdItem.getDisplayStatus())
        {
            StartCoroutine(DownloadInHouseIcon(inhouseAdItem.getInHouseDetailList()[0].getInhouseIcon()));
            // The hover download starts only when a hover URL is present; without one, the hover
            // state keeps its existing texture.
            if (inhouseAdItem.getInHouseDetailList()[0].getInhouseIconHoover() != null)
            {
                StartCoroutine(DownloadInHouseIconHoover(inhouseAdItem.getInHouseDetailList()[0].getInhouseIconHoover()));
            }
        }

        AdvertiseItem bannerAdItem = GameData.currentAdConfig.getAdvertiseItemByType("Banner");
        // The config must contain a Banner entry, since the result is used without a null check.
        if (bannerAdItem.getDisplayStatus())
        {
            GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");
        }
        button.fontSize = (int)Gh.getX(30);

        // These are paired with the removals in DisableMenu, so handlers don't pile up across
        // enables.
        GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;
        MultiPlayerHelper.OnInvitationReceived += onInvitationReceived;
    }

    public override void DisableMenu()
    {
        GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
        MultiPlayerHelper.OnInvitationReceived -= onInvitationReceived;
    }

    /// <summary>
    /// Submits both stored scores first, then opens whichever screen the tapped button recorded in
    /// socialRedirect. With any other value, only the scores are submitted.
    /// </summary>
    private void onFirstLoginCallback(bool isShow)
    {
        PlayGameServices.submitScore("YOUR_RACER_LEADERBOARD_ID", GameData.Score1);
        PlayGameServices.submitScore("YOUR_COP_LEADERBOARD_ID", GameData.Score2);
        if (socialRedirect == 0)
        {
            PlayGameServices.showLeaderboards();
        }
        else if (socialRedirect == 1)
        {
            PlayGameServices.showAchievements();
        }
    }

    // multiplayer
    private void onInvitationReceived(string param)
    {
        // Switching to car selection with isFromInvite set lets SelectCar treat this as an
        // invitation flow.
        SelectCar.isFromInvite = true;
        GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
    }

    public override void UpdateMenu()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the hardware back button arrives as KeyCode.Escape. Here it opens the
            // native close dialog instead of quitting directly.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameData.CallAndroidMethodCurrentActivity("showCloseDialog", string.Empty);
            }
        }
        // Scaled by Time.deltaTime, so the pulse pauses when the time scale is zero.
        inhouseAnimVal += Time.deltaTime * 15;
    }


    public override void GuiMenu()
    {
        GUI.DrawTexture(new Rect(Gh.getX(200), Gh.getY(0 + animYOffset), Gh.getX(400), Gh.getY(200)), logoTexture);

        // The racer and cop buttons are each 400 wide at x 400 and x 0. Together they split the
        // row in half, and both lead to car selection with a different PlayerType.
        if (GUI.Button(new Rect(Gh.getX(400), Gh.getY(170 + animYOffset), Gh.getX(400), Gh.getY(200)), "", racerBtn))
        {
            GameData.CurrentPlayerType = PlayerType.RACER;
            GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
        }

        if (GUI.Button(new Rect(Gh.getX(0), Gh.getY(170 + animYOffset), Gh.getX(400), Gh.getY(200)), "", copBtn))
        {
            GameData.CurrentPlayerType = PlayerType.POLICE;
            GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
        }

        if (GUI.Button(new Rect(Gh.getX(20), Gh.getY(400 + animYOffset), Gh.getX(175), Gh.getY(50)), "Settings", button))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SETTINGS;
            // The main menu is recorded as the previous state alongside the switch to settings.
            GameStates.PREV_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
        }

        // The sine keeps the offset between -2 and 2. Subtracting half of it from x and y keeps
        // the button centered while it grows. For example, at offset 2 the rect is x 679, size 77,
        // with center 717.5, the same as at offset 0: x 680, size 75. One full pulse takes about
        // 2π/15 ≈ 0.42 s.
        float animPosOffset = Mathf.Sin(inhouseAnimVal) * 2f;
        float animPosXYOffset = animPosOffset / 2f;

        if (GUI.Button(new Rect(Gh.getX(680), Gh.getY(400 + animYOffset), Gh.getX(50), Gh.getY(50)), "", leaderboardBtn))
        {
            // Before sign-in, the tap only records the target and starts login. Once social is
            // enabled, the screen opens directly.
            if (!GameData.isSocialEnabled)
            {
                socialRedirect = 0;
                GooglePlusHelper.Login();
            }
            else
            {
                PlayGameServices.showLeaderboards();
            }
        }
        if (GUI.Button(new Rect(Gh.getX(735), Gh.getY(400 + animYOffset), Gh.getX(50), Gh.getY(50)), "", achBtn))
        {
            if (!GameData.isSocialEnabled)
            {
                socialRedirect = 1;
                GooglePlusHelper.Login();
            }
            else
            {
                PlayGameServices.showAchievements();
            }
        }



        // The in-house button is drawn only when the item exists and is enabled. Its textures are
        // whatever the download coroutines have set so far.
        if (inhouseAdItem != null && inhouseAdItem.getDisplayStatus())
        {
            Debug.Log("inhouse");
            if (GUI.Button(new Rect(Gh.getX(680 - animPosXYOffset), Gh.getY(20 + animYOffset - animPosXYOffset), Gh.getX(75 + animPosOffset), Gh.getY(75 + animPosOffset)), "", inhouseButton))
            {
                // The first detail's store URL is passed to the native activity, which opens it.
                GameData.CallAndroidMethodCurrentActivity("gotoInhouse", inhouseAdItem.getInHouseDetailList()[0].getInhouseUrl());
            }
        }
    }
}
