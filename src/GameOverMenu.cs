/*
 * Runs the game-over screen: EnableMenu turns the finished run's statistics into earned credit,
 * checks achievements, stores a new best score and uses a comma-separated display pattern to
 * decide whether an interstitial, a custom in-house banner or a reward moment follows this game.
 * Each frame UpdateMenu reveals the three earned-credit rows one after another with a shrinking,
 * tilting pop, then counts the shown score up to the run score. GuiMenu draws one of three
 * mutually exclusive views: the custom banner, the reward dialog, or the main buttons. The per-run
 * values that EnableMenu computes are only read afterwards, so it must run before the first
 * UpdateMenu or GuiMenu of a showing. The login handlers it subscribes are removed again in
 * DisableMenu.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameOverMenu : BaseMenuControl
{
    /// <summary>
    /// The three row offsets and the high-score offset start at 10 and ease toward 1, so a row
    /// first appears ten times its size and tilted 10 * (10 - 1) = 90 degrees. The total and score
    /// offsets start at rest (1) and are pushed up briefly to make those texts pulse.
    /// </summary>
    private float earn1ScaleOffset = 10, earn2ScaleOffset = 10, earn3ScaleOffset = 10, hsScaleOffset = 10, totalEarnScaleOffset = 1, scoreScaleOffset = 1;
    public GUIStyle label, button, archBtn, leaderBoardBtn, facebookBtn, tombikAdBtn, flashAdBtn, vungleBtn, giftBtn;
    public Texture titleTexture;
    /// <summary>
    /// Keeps ObjectPooling.ClearAll to one call per showing; DisableMenu resets it.
    /// </summary>
    private bool isCleared = false;
    /// <summary>
    /// earnedOverTake through earnedBeatOpponent are filled by calculateEarnedCredit and only
    /// displayed afterwards.
    /// </summary>
    private int earnedOverTake;
    private int earnedHighSpeedDistance;
    private int earnedDistance;
    private int earnedWrongWay;
    private int earnedDefeated;
    private int earnedBeatOpponent;
    /// <summary>
    /// Absolute score gap to the other player; set only for multiplayer games.
    /// </summary>
    private int scoreDiff;

    public EasyFontTextMesh closeOverTakeTitleText, closeOverTakeText, closeOverTakeEarnedText, highSpeedTitleText, highSpeedText, highSpeedEarnedText,
        oppositeTitleText, oppositeText, oppositeEarnedText, scoreTitleText, scoreText, totalTitleText, totalText, highScoreText;

    public GameObject highScoreContainer;
    /// <summary>
    /// Accumulates menu time; the row reveal starts once this passes one second.
    /// </summary>
    private float earnStateDelay = 0;
    /// <summary>
    /// Reveal step: 0, 1 and 2 pop the three earned rows in turn, and 3 is final and counts the
    /// score up.
    /// </summary>
    private int earnState = 0;
    /// <summary>
    /// Throttles incScore so the score advances at most one step per 0.05 seconds.
    /// </summary>
    private float scoreDelay1 = 0;

    public AudioClip collectCreditClip;
    private AudioSource collectCreditSound;
    private int displayedScore = 0;
    /// <summary>
    /// Starting above the 0.5 second poll interval makes the first UpdateMenu query video
    /// availability at once.
    /// </summary>
    private float checkVungleCount = 999;
    /// <summary>
    /// Records which button asked for login: 0 for leaderboards, 1 for achievements; read by
    /// onFirstLoginCallback.
    /// </summary>
    private int socialRedirect = 0;
    /// <summary>
    /// Set by saveScore when the run beats the stored best for the current player type; drives the
    /// reward moment, the gift button and the high-score badge.
    /// </summary>
    private bool isBestScore;
    /// <summary>
    /// Static, so it counts showings across instances; incremented on every EnableMenu.
    /// </summary>
    static int adCount = 0;
    private bool isShowCustomBanner = false;
    /// <summary>
    /// Picks which of the two in-house banners GuiMenu draws; EnableMenu sets it to 0 or 1.
    /// </summary>
    private int bannerID;
    private Rect dialogWindowRect;

    /// <summary>
    /// Static dialog state read by GuiMenu and doDialogWindow; UpdateMenu raises it when a rewarded
    /// video finishes watched.
    /// </summary>
    public static bool isShowDialogWindow;
    public static string dialogTitle = string.Empty;
    public static string dialogText = string.Empty;
    private bool isVungleVideoAvailable;
    /// <summary>
    /// Phase of the gift button's pulse; grows 15 units per second while the main view is drawn.
    /// </summary>
    private float giftBtnAnimVal = 0F;
    public Texture windowBg;
    /// <summary>
    /// Static flag gating the Kiip gift button; EnableMenu sets it back to true on every showing.
    /// </summary>
    public static bool showKiipGift = true;

    /// <summary>
    /// Re-read from the ad config at the start of every GuiMenu call.
    /// </summary>
    private AdvertiseItem inhouseAdItem;

    /// <summary>
    /// Coroutine that waits for the download to finish, then sets the downloaded texture as the
    /// style's normal background; GUIStyle is a class, so the button drawn with that style shows
    /// the new image.
    /// </summary>
    private IEnumerator DownloadInHouseIcon(string url, GUIStyle button)
    {
        WWW www = new WWW(url);
        yield return www;
        button.normal.background = www.texture;
        www.Dispose();
    }


    /// <summary>
    /// Same as DownloadInHouseIcon but sets the hover background.
    /// </summary>
    private IEnumerator DownloadInHouseIconHoover(string url, GUIStyle button)
    {
        WWW www = new WWW(url);
        yield return www;
        button.hover.background = www.texture;
        www.Dispose();
    }

    /// <summary>
    /// Creates the credit sound's AudioSource once per component, at the current sound level;
    /// EnableMenu refreshes the volume on each showing.
    /// </summary>
    private void Awake()
    {
        this.collectCreditSound = this.addAudio(this.collectCreditClip, false, false, 1.0F * GameData.SoundLevel);
    }

    /// <summary>
    /// Re-positions every result text and the high-score container by passing its x through
    /// Gh.getNormX, leaving y and z untouched, so the layout adapts to the screen before the menu
    /// is used.
    /// </summary>
    public override void StartMenu()
    {
        // Rectangle for the reward dialog window; GuiMenu keeps the rect GUI.Window returns, so
        // the window stays where it was last drawn.
        this.dialogWindowRect = new Rect(Gh.getX(200), Gh.getY(75), Gh.getX(445), Gh.getY(300));
        this.closeOverTakeTitleText.transform.position = new Vector3(Gh.getNormX(this.closeOverTakeTitleText.transform.position.x), this.closeOverTakeTitleText.transform.position.y, this.closeOverTakeTitleText.transform.position.z);
        this.closeOverTakeText.transform.position = new Vector3(Gh.getNormX(this.closeOverTakeText.transform.position.x), this.closeOverTakeText.transform.position.y, this.closeOverTakeText.transform.position.z);
        this.closeOverTakeEarnedText.transform.position = new Vector3(Gh.getNormX(this.closeOverTakeEarnedText.transform.position.x), this.closeOverTakeEarnedText.transform.position.y, this.closeOverTakeEarnedText.transform.position.z);

        this.highSpeedTitleText.transform.position = new Vector3(Gh.getNormX(this.highSpeedTitleText.transform.position.x), this.highSpeedTitleText.transform.position.y, this.highSpeedTitleText.transform.position.z);
        this.highSpeedText.transform.position = new Vector3(Gh.getNormX(this.highSpeedText.transform.position.x), this.highSpeedText.transform.position.y, this.highSpeedText.transform.position.z);
        this.highSpeedEarnedText.transform.position = new Vector3(Gh.getNormX(this.highSpeedEarnedText.transform.position.x), this.highSpeedEarnedText.transform.position.y, this.highSpeedEarnedText.transform.position.z);

        this.oppositeTitleText.transform.position = new Vector3(Gh.getNormX(this.oppositeTitleText.transform.position.x), this.oppositeTitleText.transform.position.y, this.oppositeTitleText.transform.position.z);
        this.oppositeText.transform.position = new Vector3(Gh.getNormX(this.oppositeText.transform.position.x), this.oppositeText.transform.position.y, this.oppositeText.transform.position.z);
        this.oppositeEarnedText.transform.position = new Vector3(Gh.getNormX(this.oppositeEarnedText.transform.position.x), this.oppositeEarnedText.transform.position.y, this.oppositeEarnedText.transform.position.z);

        this.scoreTitleText.transform.position = new Vector3(Gh.getNormX(this.scoreTitleText.transform.position.x), this.scoreTitleText.transform.position.y, this.scoreTitleText.transform.position.z);
        this.scoreText.transform.position = new Vector3(Gh.getNormX(this.scoreText.transform.position.x), this.scoreText.transform.position.y, this.scoreText.transform.position.z);

        this.totalTitleText.transform.position = new Vector3(Gh.getNormX(this.totalTitleText.transform.position.x), this.totalTitleText.transform.position.y, this.totalTitleText.transform.position.z);
        this.totalText.transform.position = new Vector3(Gh.getNormX(this.totalText.transform.position.x), this.totalText.transform.position.y, this.totalText.transform.position.z);

        this.highScoreContainer.transform.position = new Vector3(Gh.getNormX(this.highScoreContainer.transform.position.x), this.highScoreContainer.transform.position.y, this.highScoreContainer.transform.position.z);
    }

    /// <summary>
    /// Order matters: calculateEarnedCredit and saveScore run before the ad logic because the
    /// reward branch reads isBestScore, which only saveScore sets.
    /// </summary>
    public override void EnableMenu()
    {
        // Re-enables the gift button for this showing.
        GameOverMenu.showKiipGift = true;
        AdvertiseItem interItem = GameData.currentAdConfig.getAdvertiseItemByType("Interstail");
        // Play counter kept in GameData; bumped once per game over.
        GameData.PlayCount++;
        calculateEarnedCredit();
        processAchievements();
        // Stores the best score and saves game data after the credit for this run has been added
        // to GameData.EarnedCredit.
        saveScore();
        // The pattern lists how many games pass between interstitials, e.g. "3,2,1" with
        // PatternIndex 0 gives currentAdMod 3. int.Parse throws on a non-numeric entry, and
        // PatternIndex must stay below the entry count.
        String[] displayPattern = interItem.getDisplayPattern().Split(',');
        int currentAdMod = int.Parse(displayPattern[GameData.PatternIndex]);
        // Counts every game over, whatever the game type.
        GameData.PatternCount++;
        Debug.Log("Ad mod:" + currentAdMod);
        Debug.Log("pattern count:" + GameData.PatternCount);
        Debug.Log("pattern index:" + GameData.PatternIndex);

        // Names the object that receives AppLovin callbacks.
        AppLovin.SetUnityAdListener("AppLovinListener");

        //display ad for single play only
        if (GameData.CurrentGameType == GameType.SINGLE)
        {
            //don't display ads for buyed credit
            // Multiplayer games and games with bought credit count too, so the counter may have passed the slot.
            if (GameData.PatternCount >= currentAdMod && GameData.BuyedCredit <= 0)
            {
                // Restart the count towards the next ad slot.
                GameData.PatternCount = 0;
                //move to next pattern if exist
                if (GameData.PatternIndex < displayPattern.Length - 1)
                {
                    GameData.PatternIndex++;
                }

                if (interItem.getDisplayStatus())
                {
                    // Picks one network by configured weight; only "ADMob" and "Facebook" are
                    // acted on here, any other result or null shows nothing.
                    AdvertiserItem item = AdHelper.getWeightedRandomAd(interItem.getAdvertiserItems());
                    if (item != null && item.getName().Equals("ADMob"))
                    {
                        // A return value of 0 is treated as no ad shown, and the in-house banner
                        // is shown in its place unless credit was bought.
                        int adShown = GameData.CallAndroidMethodCurrentActivity("showAd", string.Empty);
                        if (adShown == 0 && GameData.BuyedCredit <= 0)
                        {
                            // The int overload of Random.Range excludes its upper bound, so
                            // bannerID is 0 or 1.
                            this.bannerID = UnityEngine.Random.Range(0, 2);
                            this.isShowCustomBanner = true;
                        }
                        else
                        {
                            this.isShowCustomBanner = false;
                        }
                    }
                    else if (item != null && item.getName().Equals("Facebook"))
                    {
                        GameData.CallAndroidMethodCurrentActivity("loadInterstitialAd", "0");
                    }
                }
            }
            else
            {
                // Reached when no interstitial slot is due or credit was bought: a Kiip moment may
                // be saved, in hard mode only, checking best score first, then score above 10000,
                // then more than 6 defeats, so at most one moment is saved.
                AdvertiseItem rewardItem = GameData.currentAdConfig.getAdvertiseItemByType("Reward");

                AdvertiserItem kiip = rewardItem.getAdvertiserByName("Kiip");
                if (kiip.getDisplayStatus() && kiip.getHardMode())
                {
                    if (isBestScore)
                    {
                        Kiip.saveMoment("best_score");
                    }
                    else if (InGameStatics.score > 10000)
                    {
                        Kiip.saveMoment("score_10000");
                    }
                    else if (InGameStatics.defeatedCount > 6)
                    {
                        Kiip.saveMoment("defeated_car");
                    }

                }
            }
        }
        // Counted for every game type and whether or not an ad was shown.
        adCount++;

        this.closeOverTakeTitleText.Text = "NEAR MISS";
        this.highSpeedTitleText.Text = "DISTANCE IN HIGH SPEED";
        this.oppositeTitleText.Text = "OPPOSITE DIRECTION";
        // The title depends on the player type; multiplayer then overrides it below, because that
        // row shows the score gap and the win bonus instead.
        if (GameData.CurrentPlayerType == PlayerType.RACER)
        {
            this.oppositeTitleText.Text = "POLICE ELIMINATED";
        }
        else
        {
            this.oppositeTitleText.Text = "RACER ELIMINATED";
        }
        if (GameData.CurrentGameType == GameType.MULTI)
        {
            this.oppositeTitleText.Text = "MATCH WINNER";
        }
        this.scoreTitleText.Text = "SCORE";
        this.totalTitleText.Text = "TOTAL";
        this.highScoreText.Text = "BEST SCORE";

        // Subscribed on every showing; DisableMenu removes them, so an enable without a matching
        // disable would run the handlers twice.
        GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;
        FacebookHelper.OnFirstLogin += onFirstFacebookLoginCallback;

        // Unity's bool check on the AudioSource skips this if the component is missing.
        if (collectCreditSound)
        {
            collectCreditSound.volume = 1.0F * GameData.SoundLevel;
        }

        this.facebookBtn.fontSize = (int)Gh.getX(25);
    }

    /// <summary>
    /// Handles AppLovin event strings; only LOADEDINTER has an effect, a log line, and LOADFAILED
    /// is matched but does nothing.
    /// </summary>
    private void onAppLovinEventReceived(string ev)
    {
        if (String.Equals(ev, "LOADEDINTER"))
        {
            Debug.Log("interloaded");
        }

        if (String.Equals(ev, "LOADFAILED"))
        {

        }
    }

    /// <summary>
    /// Clearing isCleared lets the next showing clear the object pool again.
    /// </summary>
    public override void DisableMenu()
    {
        this.isCleared = false;
        GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
        FacebookHelper.OnFirstLogin -= onFirstFacebookLoginCallback;
    }

    /// <summary>
    /// After the first Google login, submits both stored bests, since saveScore only submits when
    /// social features were already enabled, then opens what the player asked for via
    /// socialRedirect.
    /// </summary>
    private void onFirstLoginCallback(bool isShow)
    {
        PlayGameServices.submitScore("YOUR_RACER_LEADERBOARD_ID", GameData.Score1);
        PlayGameServices.submitScore("YOUR_POLICE_LEADERBOARD_ID", GameData.Score2);
        if (socialRedirect == 0)
        {
            showLeaderboards();
        }
        else if (socialRedirect == 1)
        {
            PlayGameServices.showAchievements();
        }
    }

    private void onFirstFacebookLoginCallback()
    {
    }

    /// <summary>
    /// Shows the all-time leaderboard of the current player type; any other type opens nothing.
    /// </summary>
    private void showLeaderboards()
    {
        switch (GameData.CurrentPlayerType)
        {
            case PlayerType.RACER:
                PlayGameServices.showLeaderboard("YOUR_RACER_LEADERBOARD_ID", GPGLeaderboardTimeScope.ALL_TIME);
                break;
            case PlayerType.POLICE:
                PlayGameServices.showLeaderboard("YOUR_POLICE_LEADERBOARD_ID", GPGLeaderboardTimeScope.ALL_TIME);
                break;
        }
    }

    public override void UpdateMenu()
    {
        // Once the menu's slide-in offset is within 5 units of rest, the pooled game objects are
        // cleared, once per showing; the Main Menu, Restart and back-key exits wait for the pool
        // to be empty.
        if (!isCleared && Mathf.Abs(this.animYOffset) < 5.0f)
        {
            isCleared = true;
            ObjectPooling.ClearAll();
        }
        // Texts are rewritten every frame from the run statistics, so they follow any later change
        // to InGameStatics.
        this.closeOverTakeText.Text = InGameStatics.closeOverTakeCount.ToString();

        switch (GameData.metricType)
        {
            case 0:
                this.highSpeedText.Text = string.Format("{0:0.00} km", InGameStatics.distanceInHighSpeed);
                break;
            case 1:
                // Kilometres are converted to miles with GameData.MPH_COEF, so 10.00 km is shown
                // as 6.21 mi. Any other metricType leaves the text as it was.
                this.highSpeedText.Text = string.Format("{0:0.00} mi", InGameStatics.distanceInHighSpeed * GameData.MPH_COEF);
                break;
        }
        this.oppositeText.Text = InGameStatics.defeatedCount.ToString();
        this.scoreText.Text = this.displayedScore.ToString();

        this.closeOverTakeEarnedText.Text = this.earnedOverTake.ToString();
        this.highSpeedEarnedText.Text = this.earnedHighSpeedDistance.ToString();
        this.oppositeEarnedText.Text = this.earnedDefeated.ToString();
        // In multiplayer the third row shows the score gap and the win bonus in place of defeats.
        if (GameData.CurrentGameType == GameType.MULTI)
        {
            this.oppositeText.Text = this.scoreDiff.ToString();
            this.oppositeEarnedText.Text = this.earnedBeatOpponent.ToString();
        }

        // menuDeltaTime drives all reveal timing here; only the video poll below uses
        // Time.deltaTime.
        this.earnStateDelay += this.menuDeltaTime;
        if (this.earnStateDelay > 1.0F)
        {
            switch (this.earnState)
            {
                case 0:
                    // Lerp with t = 15 * dt: at 60 fps t is 0.25, so 10 becomes 7.75, then 6.06,
                    // and the gap 9 * 0.75^n falls to 0.05 after 19 frames, about 0.32 seconds.
                    // Lerp clamps t at 1, so a frame of 1/15 second or longer lands on 1 at once.
                    this.earn1ScaleOffset = Mathf.Lerp(this.earn1ScaleOffset, 1, 15 * this.menuDeltaTime);
                    this.closeOverTakeEarnedText.renderer.enabled = true;
                    this.highSpeedEarnedText.renderer.enabled = false;
                    this.oppositeEarnedText.renderer.enabled = false;
                    // The 1.05 threshold ends the easing, which would otherwise only approach 1;
                    // the value is snapped to 1 and the next row starts.
                    if (this.earn1ScaleOffset <= 1.05F)
                    {
                        this.earn1ScaleOffset = 1.0F;
                        this.earnState = 1;
                        if (this.earnedOverTake > 0)
                        {
                            // The total pulses only if this row actually added credit.
                            this.totalEarnScaleOffset = 2;
                        }
                        if (GameData.IsSound)
                        {
                            this.collectCreditSound.Play();
                        }
                    }
                    break;
                case 1:
                    this.earn2ScaleOffset = Mathf.Lerp(this.earn2ScaleOffset, 1, 15 * this.menuDeltaTime);
                    this.closeOverTakeEarnedText.renderer.enabled = true;
                    this.highSpeedEarnedText.renderer.enabled = true;
                    this.oppositeEarnedText.renderer.enabled = false;
                    if (this.earn2ScaleOffset <= 1.05F)
                    {
                        this.earn2ScaleOffset = 1.0F;
                        this.earnState = 2;
                        if (this.earnedHighSpeedDistance > 0)
                        {
                            this.totalEarnScaleOffset = 2;
                        }
                        if (GameData.IsSound)
                        {
                            this.collectCreditSound.Play();
                        }
                    }
                    // The total shows the running sum of rows already completed, so it lags one
                    // row behind the row that is animating.
                    this.totalText.Text = this.earnedOverTake.ToString();
                    break;
                case 2:
                    this.earn3ScaleOffset = Mathf.Lerp(this.earn3ScaleOffset, 1, 15 * this.menuDeltaTime);
                    this.closeOverTakeEarnedText.renderer.enabled = true;
                    this.highSpeedEarnedText.renderer.enabled = true;
                    this.oppositeEarnedText.renderer.enabled = true;
                    if (this.earn3ScaleOffset <= 1.05F)
                    {
                        this.earn3ScaleOffset = 1.0F;
                        this.earnState = 3;
                        // The third row's pulse also counts wrong-way credit, which has no row of
                        // its own but is part of the final total.
                        if (this.earnedWrongWay > 0 || this.earnedDefeated > 0)
                        {
                            this.totalEarnScaleOffset = 2;
                        }

                        if (GameData.IsSound)
                        {
                            this.collectCreditSound.Play();
                        }
                    }
                    this.totalText.Text = (this.earnedOverTake + this.earnedHighSpeedDistance).ToString();
                    break;
                // State 3 never advances, so this branch runs every frame from here on, counting
                // the score up.
                case 3:
                    if (this.isBestScore && !this.highScoreContainer.activeSelf)
                    {
                        this.highScoreContainer.SetActive(true);
                    }
                    this.hsScaleOffset = Mathf.Lerp(this.hsScaleOffset, 1, 15 * this.menuDeltaTime);
                    // Final total of all five credit parts, the same sum calculateEarnedCredit
                    // adds to GameData.EarnedCredit.
                    this.totalText.Text = (this.earnedOverTake + this.earnedHighSpeedDistance + this.earnedWrongWay + this.earnedDefeated + this.earnedBeatOpponent).ToString();
                    this.incScore();
                    break;
            }
        }
        else
        {
            // During the first second all three earned values stay hidden.
            this.closeOverTakeEarnedText.renderer.enabled = false;
            this.highSpeedEarnedText.renderer.enabled = false;
            this.oppositeEarnedText.renderer.enabled = false;
        }

        this.closeOverTakeEarnedText.transform.localScale = new Vector3(this.earn1ScaleOffset, this.earn1ScaleOffset, this.earn1ScaleOffset);
        this.highSpeedEarnedText.transform.localScale = new Vector3(this.earn2ScaleOffset, this.earn2ScaleOffset, this.earn2ScaleOffset);
        this.oppositeEarnedText.transform.localScale = new Vector3(this.earn3ScaleOffset, this.earn3ScaleOffset, this.earn3ScaleOffset);
        if (this.highScoreContainer.activeSelf)
        {
            this.highScoreContainer.transform.localScale = new Vector3(this.hsScaleOffset, this.hsScaleOffset, this.hsScaleOffset);
        }
        // Tilt follows the scale: 90 degrees at scale 10, none at rest.
        this.closeOverTakeEarnedText.transform.localEulerAngles = new Vector3(0, 0, 10 * (this.earn1ScaleOffset - 1));
        this.highSpeedEarnedText.transform.localEulerAngles = new Vector3(0, 0, 10 * (this.earn2ScaleOffset - 1));
        this.oppositeEarnedText.transform.localEulerAngles = new Vector3(0, 0, 10 * (this.earn3ScaleOffset - 1));

        // Eases the pulses set by the reveal steps and by incScore back to normal size.
        this.totalEarnScaleOffset = Mathf.Lerp(this.totalEarnScaleOffset, 1, 15 * this.menuDeltaTime);
        this.totalText.transform.localScale = new Vector3(this.totalEarnScaleOffset, this.totalEarnScaleOffset, this.totalEarnScaleOffset);
        this.scoreScaleOffset = Mathf.Lerp(this.scoreScaleOffset, 1, 15 * this.menuDeltaTime);
        this.scoreText.transform.localScale = new Vector3(this.scoreScaleOffset, this.scoreScaleOffset, this.scoreScaleOffset);

        //after exit custom banner, show Game Over Menu

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key closes the topmost layer first: banner, then dialog, and only then
            // leaves for the garage, and only once the object pool is empty.
            if (this.isShowCustomBanner)
            {
                this.isShowCustomBanner = false;
            }
            else if (isShowDialogWindow)
            {
                isShowDialogWindow = false;
            }
            else if (ObjectPooling.objList.Count <= 0)
            {
                GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_SELECTCAR;         //we need to set this head of time , because update menu maybe called before change to garage so 
                Application.LoadLevel("GarageSceneLoading");
            }
        }

        // Polls the native side every half second rather than every frame; a native return of 1
        // means a video can be shown.
        this.checkVungleCount += Time.deltaTime;
        if (this.checkVungleCount > 0.5f)
        {
            this.checkVungleCount = 0f;
            this.isVungleVideoAvailable = GameData.CallAndroidMethodCurrentActivity("isVungleAdVideoAvailable", string.Empty) == 1;
        }


        // The ended flag is consumed here so the dialog is raised once per video, and only if it
        // was watched to the end.
        if (GameData.IsVungleVideoEnded)
        {
            GameData.IsVungleVideoEnded = false;
            if (GameData.IsVungleVideoWatched)
            {
                dialogTitle = "Congratulations!";
                dialogText = "You Earned 1000 Credit.";
                isShowDialogWindow = true;
            }
        }
    }

    /// <summary>
    /// Steps displayedScore toward InGameStatics.score with the largest step below the gap, e.g. 0
    /// to 3456: +2000, +1000, four +100, five +10, +5, +1, thirteen steps in about 0.65 seconds.
    /// Each step is smaller than the gap, so the count lands exactly on the score; if the shown
    /// score is already at or above it, nothing happens.
    /// </summary>
    private void incScore()
    {
        if (this.displayedScore < InGameStatics.score)
        {
            this.scoreDelay1 += this.menuDeltaTime;
            if (this.scoreDelay1 < 0.05f)
            {
                return;
            }
            // Each step makes the score text pulse; UpdateMenu eases it back.
            this.scoreScaleOffset = 1.5f;
            this.scoreDelay1 = 0f;
            int diff = InGameStatics.score - this.displayedScore;

            if (diff > 2000)
            {
                this.displayedScore += 2000;
            }
            else if (diff > 1000)
            {
                this.displayedScore += 1000;
            }
            else if (diff > 100)
            {
                this.displayedScore += 100;
            }
            else if (diff > 10)
            {
                this.displayedScore += 10;
            }
            else if (diff > 5)
            {
                this.displayedScore += 5;
            }
            else
            {
                this.displayedScore++;
            }
            if (GameData.IsSound)
            {
                this.collectCreditSound.Play();
            }
        }
    }

    /// <summary>
    /// Draws one of three views, in priority order: the in-house banner, the reward dialog, or the
    /// main game-over buttons.
    /// </summary>
    public override void GuiMenu()
    {
        this.inhouseAdItem = GameData.currentAdConfig.getAdvertiseItemByType("InHouseGameOver");

        if (isShowCustomBanner && inhouseAdItem.getDisplayStatus())
        {

            button.fontSize = (int)Gh.getX(30);

            // Detail entry 0 supplies the images for tombikAdBtn and entry 1 those for flashAdBtn,
            // so the list needs at least two entries.
            if (inhouseAdItem != null)
            {
                if (inhouseAdItem.getInHouseDetailList()[0].getInhouseIcon() != null)
                {
                    StartCoroutine(DownloadInHouseIcon(inhouseAdItem.getInHouseDetailList()[0].getInhouseIcon(), tombikAdBtn));
                }
                if (inhouseAdItem != null && inhouseAdItem.getInHouseDetailList()[0].getInhouseIconHoover() != null)
                {
                    StartCoroutine(DownloadInHouseIconHoover(inhouseAdItem.getInHouseDetailList()[0].getInhouseIconHoover(), tombikAdBtn));

                }
                if (inhouseAdItem.getInHouseDetailList()[1].getInhouseIcon() != null)
                {
                    StartCoroutine(DownloadInHouseIcon(inhouseAdItem.getInHouseDetailList()[1].getInhouseIcon(), flashAdBtn));
                }
                if (inhouseAdItem != null && inhouseAdItem.getInHouseDetailList()[1].getInhouseIconHoover() != null)
                {
                    StartCoroutine(DownloadInHouseIconHoover(inhouseAdItem.getInHouseDetailList()[1].getInhouseIconHoover(), flashAdBtn));
                }
            }


            // bannerID picks which of the two in-house banners fills the screen.
            if (this.bannerID == 0)
            {
                if (GUI.Button(new Rect(Gh.getX(150), Gh.getY(20 + animYOffset), Gh.getX(500), Gh.getY(400)), string.Empty, tombikAdBtn))
                {
                    this.isShowCustomBanner = false;
                    // A fixed fallback store link, replaced by the first detail entry's URL when
                    // the config item exists; the native method then receives the chosen link.
                    string storeUrl = "market://details?id=com.example.promoappone&utm_source=HR_intersetial&utm_medium=hr&utm_term=hr&utm_campaign=hr";

                    if (inhouseAdItem != null)
                    {
                        storeUrl = inhouseAdItem.getInHouseDetailList()[0].getInhouseUrl();
                    }

                    GameData.CallAndroidMethodCurrentActivity("gotoTombik", storeUrl);
                }
            }
            else
            {
                if (GUI.Button(new Rect(Gh.getX(150), Gh.getY(20 + animYOffset), Gh.getX(500), Gh.getY(400)), string.Empty, flashAdBtn))
                {
                    this.isShowCustomBanner = false;
                    // Same as the first banner but with the second detail entry and native method.
                    string storeUrl = "market://details?id=com.example.promoapptwo&utm_source=HR_intersetial&utm_medium=hr&utm_term=hr&utm_campaign=hr";

                    if (inhouseAdItem != null)
                    {
                        storeUrl = inhouseAdItem.getInHouseDetailList()[1].getInhouseUrl();
                    }

                    GameData.CallAndroidMethodCurrentActivity("gotoFlashLight", storeUrl);
                }
            }

            // Closing the banner falls through to the dialog or main view on the next GUI call.
            if (GUI.Button(new Rect(Gh.getX(320), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Close", button))
            {
                this.isShowCustomBanner = false;
            }
        }
        else if (isShowDialogWindow)
        {
            // Window id 0 draws through doDialogWindow.
            this.dialogWindowRect = GUI.Window(0, this.dialogWindowRect, doDialogWindow, string.Empty, new GUIStyle());
        }
        else
        {
            // Main view; every rect passes base coordinates through Gh.getX and Gh.getY, and
            // animYOffset slides the whole view vertically.
            GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), this.titleTexture);
            label.fontSize = (int)Gh.getX(50);
            GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "GAME OVER", label);
            label.fontSize = (int)Gh.getX(25);
            label.alignment = TextAnchor.MiddleLeft;
            button.fontSize = (int)Gh.getX(30);
            string menuText = "Main Menu";
            if (GameData.CurrentGameType == GameType.MULTI)
            {
                menuText = "Leave The Match";
            }
            // A click is ignored until the object pool is empty, which UpdateMenu brings about
            // through ObjectPooling.ClearAll.
            if (GUI.Button(new Rect(Gh.getX(20), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), menuText, button))
            {
                if (ObjectPooling.objList.Count <= 0)
                {
                    GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_SELECTCAR;
                    Application.LoadLevel("GarageSceneLoading");

                }
            }
            if (GUI.Button(new Rect(Gh.getX(205), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Settings", button))
            {
                // PREV_GAME_STATE is set so the settings screen knows it was opened from the
                // game-over menu.
                GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SETTINGS;
                GameStates.PREV_GAME_STATE = GameStates.GAME_STATE_GAMEOVER_MENU;
            }
            // The && short-circuit means the Replay button is only drawn, and only clickable, when
            // the run was recorded and recording is supported.
            if (InGameStatics.isRecVideo && Everyplay.IsRecordingSupported() && GUI.Button(new Rect(Gh.getX(405), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Replay", button))
            {
                Everyplay.PlayLastRecording();
            }


            // Restart also waits for an empty pool, removes the current camera and player, then
            // loads the loading scene additively with the target state set to ready-to-play.
            if (GUI.Button(new Rect(Gh.getX(600), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Restart", button))
            {
                if (ObjectPooling.objList.Count <= 0)
                {
                    GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
                    DestroyObject(GameObject.FindGameObjectWithTag("MainCamera"));
                    DestroyObject(GameObject.FindGameObjectWithTag("Player"));
                    Application.LoadLevelAdditive("GameSceneLoading");
                    GameData.trackEvent("game", "play", "restart", 1);
                }
            }

            // Gift pulse: giftBtnAnimVal2 swings between -2 and 2, and moving the rect by half
            // that while growing it by the full amount keeps its centre fixed in the base
            // coordinates passed to Gh.
            this.giftBtnAnimVal += Time.deltaTime * 15;
            float giftBtnAnimVal2 = Mathf.Sin(this.giftBtnAnimVal) * 2;
            float giftBtnPos = giftBtnAnimVal2 / 2;

            AdvertiseItem vungleVideoItem = GameData.currentAdConfig.getAdvertiseItemByType("Video");

            // The video button is offered in single player only, when enabled in config and the
            // last poll reported a video ready.
            if (vungleVideoItem.getAdvertiserByName("Vungle").getDisplayStatus() && this.isVungleVideoAvailable && GameData.CurrentGameType == GameType.SINGLE)
            {
                if (GUI.Button(new Rect(Gh.getX(70), Gh.getY(80 + animYOffset), Gh.getX(175), Gh.getY(80)), string.Empty, vungleBtn))
                {
                    GameData.CallAndroidMethodCurrentActivity("showVungleAdVideo", string.Empty);
                }
            }
            AdvertiseItem rewardItem = GameData.currentAdConfig.getAdvertiseItemByType("Reward");

            AdvertiserItem kiip = rewardItem.getAdvertiserByName("Kiip");
            // In Kiip soft mode with a qualifying run, a pulsing gift button takes the place the
            // leaderboard and achievement buttons use; the same priority as in EnableMenu picks
            // which moment it saves.
            if (kiip.getDisplayStatus() && kiip.getSoftMode() && GameOverMenu.showKiipGift)
            {
                if (isBestScore)
                {
                    if (GUI.Button(new Rect(Gh.getX(600 - giftBtnPos), Gh.getY(130 + animYOffset - giftBtnPos), Gh.getX(175 + giftBtnAnimVal2), Gh.getY(80 + giftBtnAnimVal2)), string.Empty, giftBtn))
                    {
                        Kiip.saveMoment("best_score");
                    }
                }
                else if (InGameStatics.score > 10000)
                {
                    if (GUI.Button(new Rect(Gh.getX(600 - giftBtnPos), Gh.getY(130 + animYOffset - giftBtnPos), Gh.getX(175 + giftBtnAnimVal2), Gh.getY(80 + giftBtnAnimVal2)), string.Empty, giftBtn))
                    {
                        Kiip.saveMoment("score_10000");
                    }
                }
                else if (InGameStatics.defeatedCount > 6)
                {
                    if (GUI.Button(new Rect(Gh.getX(600 - giftBtnPos), Gh.getY(130 + animYOffset - giftBtnPos), Gh.getX(175 + giftBtnAnimVal2), Gh.getY(80 + giftBtnAnimVal2)), string.Empty, giftBtn))
                    {
                        Kiip.saveMoment("defeated_car");
                    }
                }
                else
                {
                    if (GUI.Button(new Rect(Gh.getX(600), Gh.getY(130 + animYOffset), Gh.getX(75), Gh.getY(75)), string.Empty, leaderBoardBtn))
                    {
                        // Without social login the button starts a login and notes where to go
                        // afterwards; onFirstLoginCallback then opens that screen.
                        if (!GameData.isSocialEnabled)
                        {
                            this.socialRedirect = 0;
                            GooglePlusHelper.Login();
                        }
                        else
                        {
                            this.showLeaderboards();
                        }
                    }
                    if (GUI.Button(new Rect(Gh.getX(695), Gh.getY(130 + animYOffset), Gh.getX(75), Gh.getY(75)), string.Empty, archBtn))
                    {
                        if (!GameData.isSocialEnabled)
                        {
                            this.socialRedirect = 1;
                            GooglePlusHelper.Login();
                        }
                        else
                        {
                            PlayGameServices.showAchievements();
                        }
                    }
                }
            }
            else
            {
                if (GUI.Button(new Rect(Gh.getX(600), Gh.getY(130 + animYOffset), Gh.getX(75), Gh.getY(75)), string.Empty, leaderBoardBtn))
                {
                    if (!GameData.isSocialEnabled)
                    {
                        this.socialRedirect = 0;
                        GooglePlusHelper.Login();
                    }
                    else
                    {
                        this.showLeaderboards();
                    }
                }
                if (GUI.Button(new Rect(Gh.getX(695), Gh.getY(130 + animYOffset), Gh.getX(75), Gh.getY(75)), string.Empty, archBtn))
                {
                    if (!GameData.isSocialEnabled)
                    {
                        this.socialRedirect = 1;
                        GooglePlusHelper.Login();
                    }
                    else
                    {
                        PlayGameServices.showAchievements();
                    }
                }
            }


            // If Facebook is not yet enabled, the first click only initialises the helper; a later
            // click shares the score.
            if (GUI.Button(new Rect(Gh.getX(70), Gh.getY(170 + animYOffset), Gh.getX(175), Gh.getY(45)), "SHARE", facebookBtn))
            {
                if (GameData.isFacebookEnabled)
                {
                    this.shareScoreOnFacebook();
                }
                else
                {
                    FacebookHelper.getInstance().Init();
                }
            }
        }
    }

    /// <summary>
    /// Credit rates: 20 per near miss, 10 per unit of high-speed distance, 20 per unit of wrong-way
    /// distance, 50 per defeat. The int casts truncate, so 3.79 high-speed units give 37. A
    /// multiplayer win adds 50 per 100 points of score gap: a gap of 1234 gives 617.
    /// </summary>
    private void calculateEarnedCredit()
    {
        this.earnedOverTake = InGameStatics.closeOverTakeCount * 20;
        this.earnedHighSpeedDistance = (int)(InGameStatics.distanceInHighSpeed * 10.0f);
        this.earnedDistance = (int)(InGameStatics.distance * 5.0f);
        this.earnedWrongWay = (int)(InGameStatics.distanceInWrongDir * 20.0f);
        this.earnedDefeated = InGameStatics.defeatedCount * 50;
        if (GameData.CurrentGameType == GameType.MULTI)
        {
            this.scoreDiff = Mathf.Abs(InGameStatics.score - MultiPlayerHelper.otherScore);
            if (InGameStatics.isYouWinMulti)
            {
                this.earnedBeatOpponent = (int)(this.scoreDiff / 100.0f * 50.0f);
            }
            else
            {
                this.earnedBeatOpponent = 0;
            }
        }
        // Adds the five displayed parts to the stored credit; EnableMenu runs this once per
        // showing.
        GameData.EarnedCredit += this.earnedOverTake + this.earnedHighSpeedDistance + this.earnedWrongWay + this.earnedDefeated + this.earnedBeatOpponent;
    }

    private void shareScoreOnFacebook()
    {
        FacebookHelper.getInstance().shareScoreOnFacebook(InGameStatics.score);
    }

    /// <summary>
    /// Only a strictly higher score counts as a new best, so tying the stored best sets nothing.
    /// Score1 holds the racer best and Score2 the police best.
    /// </summary>
    private void saveScore()
    {
        int bestScore = 0;
        switch (GameData.CurrentPlayerType)
        {
            case PlayerType.RACER:
                if (GameData.Score1 < InGameStatics.score)
                {
                    GameData.Score1 = InGameStatics.score;
                    isBestScore = true;
                    bestScore = GameData.Score1;
                    if (GameData.isSocialEnabled)
                    {
                        PlayGameServices.submitScore("YOUR_RACER_LEADERBOARD_ID", GameData.Score1);
                    }
                }
                break;
            case PlayerType.POLICE:
                if (GameData.Score2 < InGameStatics.score)
                {
                    GameData.Score2 = InGameStatics.score;
                    isBestScore = true;
                    bestScore = GameData.Score2;
                    if (GameData.isSocialEnabled)
                    {
                        PlayGameServices.submitScore("YOUR_POLICE_LEADERBOARD_ID", GameData.Score2);
                    }
                }
                break;
        }
        // Unlocks only the highest score tier reached, e.g. a new best of 12000 unlocks the 10000
        // achievement alone.
        if (GameData.isSocialEnabled && isBestScore)
        {
            if (bestScore >= 25000)
            {
                PlayGameServices.unlockAchievement("YOUR_SCORE_25000_ACHIEVEMENT_ID", true);
            }
            else if (bestScore >= 10000)
            {
                PlayGameServices.unlockAchievement("YOUR_SCORE_10000_ACHIEVEMENT_ID", true);
            }
            else if (bestScore >= 2000)
            {
                PlayGameServices.unlockAchievement("YOUR_SCORE_2000_ACHIEVEMENT_ID", true);
            }
        }
        // Saves even when no new best was set, which also stores the credit and counters changed
        // earlier in EnableMenu.
        GameData.SaveGameData();
    }

    /// <summary>
    /// Runs only with social features enabled: counts one more play, unlocks the speed achievement
    /// at a max speed of 270 or more, and unlocks only the highest near-miss tier reached (70, 40
    /// or 15).
    /// </summary>
    private void processAchievements()
    {

        if (GameData.isSocialEnabled)
        {
            PlayGameServices.incrementAchievement("YOUR_PLAY_COUNT_ACHIEVEMENT_ID", 1);
        }
        if (GameData.isSocialEnabled)
        {
            //High Speed run
            if (InGameStatics.maxSpeed >= 270)
            {
                PlayGameServices.unlockAchievement("YOUR_HIGH_SPEED_ACHIEVEMENT_ID", true);
            }
            //Close Call
            if (InGameStatics.closeOverTakeCount >= 70)
            {
                PlayGameServices.unlockAchievement("YOUR_NEAR_MISS_70_ACHIEVEMENT_ID", true);
            }
            else if (InGameStatics.closeOverTakeCount >= 40)
            {
                PlayGameServices.unlockAchievement("YOUR_NEAR_MISS_40_ACHIEVEMENT_ID", true);
            }
            else if (InGameStatics.closeOverTakeCount >= 15)
            {
                PlayGameServices.unlockAchievement("YOUR_NEAR_MISS_15_ACHIEVEMENT_ID", true);
            }
        }
    }

    /// <summary>
    /// Rects here are relative to the window. The shared label style is changed for the dialog and
    /// its fontStyle is set back to Normal before returning.
    /// </summary>
    private void doDialogWindow(int windowID)
    {
        GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0), Gh.getX(410), Gh.getY(300)), this.windowBg);
        this.label.alignment = TextAnchor.MiddleCenter;
        this.label.fontSize = (int)Gh.getX(50);
        this.label.fontStyle = FontStyle.Bold;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(50), Gh.getX(100), Gh.getY(50)), dialogTitle, this.label);
        this.label.fontSize = (int)Gh.getX(30);
        this.label.fontStyle = FontStyle.Normal;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(110), Gh.getX(100), Gh.getY(50)), dialogText, this.label);
        if (GUI.Button(new Rect(Gh.getX(115), Gh.getY(220), Gh.getX(175), Gh.getY(50)), "Continue", this.button))
        {
            isShowDialogWindow = false;
        }
    }

    /// <summary>
    /// Adds a new AudioSource component on each call, so it is called once, from Awake, to avoid
    /// stacking sources.
    /// </summary>
    private AudioSource addAudio(AudioClip clip, bool loop, bool playAwake, float vol)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }
}
