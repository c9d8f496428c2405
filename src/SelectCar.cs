/*
 * Drives the car selection screen of a racing game built on Unity's immediate-mode GUI. StartMenu
 * sets up the window rectangles and may request one interstitial ad per session. EnableMenu and
 * DisableMenu add and remove the login and multiplayer callbacks that open or close the
 * multiplayer window. Each frame, UpdateMenu handles Back and keyboard car switching, spins the
 * car stand from drag velocity and polls video ad availability. GuiMenu then draws one of six
 * panels, chosen by a chain of visibility flags, so setting a flag is how any code path opens a
 * dialog. Purchases, rewards and multiplayer steps leave through GameData's Android bridge and
 * return through callbacks, OnApplicationPause and GameData flags read in UpdateMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectCar : BaseMenuControl {
	
	/// <summary>
	/// Nine option keys, filled in StartMenu. menuSelection groups their indices: 0–1 (back, race),
	/// 2–4 (car buttons), 5–6 (top bar) and 7–8 (arrows).
	/// </summary>
	private string[] menuOptions = new string[9];
	
	public Texture titleTexture ;
	public Texture procBarBg ;
	public Texture procBarActive ;
	public Texture creditTexture ;
	public Texture windowBg ;
	public Texture newTexture ;
	public Texture credit2xTexure;
	public Texture credit3xTexture;
	public Texture credit4xTexture;
	public Texture likePassiveButton;
	public Texture vunglePassiveButton;
	
	public GUIStyle label;
	public GUIStyle button;
	public GUIStyle buy2Button;
	public GUIStyle leftArrowBtn;
	public GUIStyle rightArrowBtn;
	public GUIStyle buyButton;
	public GUIStyle buyButtonBg;
	public GUIStyle freeCreditBtn;
	
	public GUIStyle singlePlayerBtn;
	public GUIStyle multiPlayerBtn;
	
	public GUIStyle vungleBtn;
	public GUIStyle likeBtn;
	public GUIStyle inviteBtn;
	
	/// <summary>
	/// Found by tag in StartMenu and rotated by UpdateMenu, so StartMenu must run before the first
	/// update.
	/// </summary>
	private Transform carStand ;
	
	private Rect dialogWindowRect;
	private Rect buyDialogWindowRect;
	private Rect multiPlayerWindowRect;
	
	/// <summary>
	/// Panel visibility flags. When several are set, GuiMenu draws the earliest one in its if-else
	/// chain, while Escape in UpdateMenu clears them in its own order.
	/// </summary>
	private bool isShowDialogWindow = false;
	private bool isShowBuyDialogWindow = false;
	private bool isShowMultiPlayerDialogWindow = false;
	/// <summary>
	/// Set when the invite button has to log in first. onFirstLoginCallback reads and clears it to
	/// open the player selector after login.
	/// </summary>
	private bool isRedirectToInvitation = false;
	
	private bool isShowGameModeDialogWindow = false;

	private bool showFreeCreditWindow = false;
	
	/// <summary>
	/// Refreshed every half second by UpdateMenu and read only by the free credit panel.
	/// </summary>
	private bool isVungleVideoAvailable = false;
	private bool isFbLiked = false;
	
	/// <summary>
	/// Seconds since the last availability poll. Starting at 999, and being reset to 999 in
	/// EnableMenu, makes the first UpdateMenu poll at once instead of half a second later.
	/// </summary>
	private float checkVungleCount = 999f;
	
	/// <summary>
	/// Shared by the plain dialog and the buy dialog, so any code that opens either one sets the
	/// title and text first.
	/// </summary>
	private string dialogText = string.Empty;
	private string dialogTitle = string.Empty;
	
	private int selectedIndex;
	/// <summary>
	/// Horizontal movement of the latest drag in screen units. rotateCarStand sets it and
	/// UpdateMenu decays it toward zero.
	/// </summary>
	private float velocityX;
	private bool isMouseDown;
	
	/// <summary>
	/// Fetched again in every UpdateMenu from the Player-tagged object, so GuiMenu and buyCar act
	/// on whichever car is current after the latest update.
	/// </summary>
	private PlayerCarDef playerCarDef;
	
	private Vector2 currentMousePosition = Vector2.zero;
	private Vector2 deltaPosition = Vector2.zero;
	private Vector2 lastMousePosition = Vector2.zero;
	
	/// <summary>
	/// Set by the like button. OnApplicationPause checks it when the app resumes to grant the like
	/// reward once.
	/// </summary>
	private bool isShowDialogOnResume = false;
	/// <summary>
	/// Static like the other temp dialog fields, because the static showTempDialog resets it.
	/// </summary>
	static float tempDialogAlpha = 1f;
	
	/// <summary>
	/// Static so it can be set without an instance. EnableMenu reads it once and clears it before
	/// opening the invitation inbox.
	/// </summary>
	public static bool isFromInvite = false;
	
	public override void StartMenu (){
		// An object tagged carStand must exist in the scene, since .transform is read straight
		// from the lookup result.
		carStand = GameObject.FindGameObjectWithTag("carStand").transform;
		
		// GUI.Window returns the rectangle after any drag, and GuiMenu stores it back into these
		// fields.
		dialogWindowRect = new Rect(Gh.getX(200),Gh.getY(75),Gh.getX(445),Gh.getY(300));
		buyDialogWindowRect = new Rect(Gh.getX(200),Gh.getY(50), Gh.getX(445), Gh.getY(390));
		multiPlayerWindowRect = new Rect(Gh.getX(200),Gh.getY(50), Gh.getX(445), Gh.getY(390));
		
		menuOptions[0] = "back" ;
		menuOptions[1] = "race" ;
		menuOptions[2] = "bodycolor" ;
		menuOptions[3] = "wheels" ;
		menuOptions[4] = "upgrades" ;
		menuOptions[5] = "disableads" ;
		menuOptions[6] = "freecredits" ;
		menuOptions[7] = "arrowleft" ;
		menuOptions[8] = "arrowright" ;
		
		// The home-screen interstitial entry of the ad config. One of its advertisers is drawn by
		// weight, and only ADMob and Facebook names lead to a request.
		AdvertiseItem interstailAdItem = GameData.currentAdConfig.getAdvertiseItemByType("InterstailHome");
		
		AdvertiserItem ad = AdHelper.getWeightedRandomAd(interstailAdItem.getAdvertiserItems());
		
		// newSession is cleared only when a matching advertiser passes its display status. A
		// session whose first pick fails keeps newSession true and can try again on a later
		// StartMenu.
		if(ad != null && ad.getName().Equals("ADMob") && interstailAdItem.getDisplayStatus() && GameData.newSession){
			GameData.newSession = false;
			// Players with BuyedCredit above zero get no interstitial, in line with GuiMenu hiding
			// Disable Ads for them.
			if(GameData.BuyedCredit <= 0){
				Debug.Log("hereeeeeeeee");
				GameData.CallAndroidMethodCurrentActivity("showAd", string.Empty);          
			}else{
				Debug.Log("buycredit ");
			}
		}else if(ad != null && ad.getName().Equals("Facebook") && interstailAdItem.getDisplayStatus() && GameData.newSession){
			GameData.newSession = false;
			if(GameData.BuyedCredit <= 0){
				Debug.Log("hereeeeeeeee");
				GameData.CallAndroidMethodCurrentActivity("loadInterstitialAd", "0");           
			}else{
				Debug.Log("buycredit ");
			}
		}else{
			Debug.Log("display status false");	
		}
	}

	/// <summary>
	/// The SDK is initialized before the interstitial preload is requested.
	/// </summary>
	private void initAppLovin(){
		AppLovin.InitializeSdk();
		AppLovin.PreloadInterstitial();
	}
	/// <summary>
	/// Draws 10000 times from the "Interstail" entry, not "InterstailHome", and logs how many picks
	/// have names exactly equal to the two strings. Equals here is case-sensitive.
	/// </summary>
	private void calculateProbabilityTest(){

		if(GameData.currentAdConfig == null){
			Debug.Log("null");
		}
		List<AdvertiserItem> items = GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems();
		int Admob = 0;
		int app = 0;
		for(int k=0; k<10000;k++){

			AdvertiserItem ad = getWeightedRandomAd(items);
			if(ad != null && ad.getName().Equals("ADMOB")){
				Admob++;
			}
			if(ad != null && ad.getName().Equals("ADLovin")){
				app++;
			}
			ad = null;
			Debug.Log("process");
		}

		Debug.Log("ADMOB:"+Admob+", ADLovin:"+app);
	}
	/// <summary>
	/// Weighted draw over getDisplayPercentage. Example: weights 70 and 30 give totalWeight 100,
	/// and a random 0.8 gives rndNext 80. Subtracting 70 leaves 10, which is still above zero;
	/// subtracting 30 leaves -20, so index 1 is returned.
	/// </summary>
	private AdvertiserItem getWeightedRandomAd(List<AdvertiserItem> ads)
	{
		 double totalWeight=0;
		 
		foreach (AdvertiserItem ai in ads)
		{
			totalWeight += ai.getDisplayPercentage();
		}

		// -1 survives only if the loop picks nothing. An empty list does this: the total stays 0,
		// the loop never runs, and the method returns null.
		int selectedIndex = -1;
		System.Random rnd = new System.Random();
		// NextDouble is in [0,1), so rndNext lies in [0, totalWeight).
		double rndNext = rnd.NextDouble() * totalWeight;
		Debug.Log("ads count:"+ads.Count);
		Debug.Log("random:"+rndNext);
		Debug.Log("total weight:"+totalWeight);
		for (int x = 0; x < ads.Count; x++)
		{
			rndNext -= ads[x].getDisplayPercentage();
			// The test is <= 0, so a non-empty list whose weights are all zero gives rndNext 0 and
			// selects index 0.
			if (rndNext <= 0)
			{
				selectedIndex = x;
				break;
			}
		}
		Debug.Log("random index:"+selectedIndex);
		if(selectedIndex == -1){
			return null;
		}
		AdvertiserItem selectedAdvertiserItem = ads[selectedIndex];
		return selectedAdvertiserItem;
		
	}
	
	public override void EnableMenu (){
		
		// The banner is shown again on every enable, as long as the config's Banner entry has
		// display status true.
		if(GameData.currentAdConfig.getAdvertiseItemByType("Banner").getDisplayStatus()){
			GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");           
		}
		
		// Style sizes are recomputed through Gh on each enable. GuiMenu also overwrites
		// button.fontSize while drawing.
		buyButton.contentOffset = new Vector2(Gh.getX(-20), Gh.getX(-2));
		buy2Button.fontSize = (int)Gh.getX(25);
		button.fontSize = (int)Gh.getX(30);
		
		isMouseDown = false;
		velocityX = 0f ;
		
		// PlayerPrefs defaults to 0 when the key is missing, which counts as not liked.
		if(PlayerPrefs.GetInt("isFbLiked",0) == 0){
			isFbLiked = false;
		}else{
			isFbLiked = true;
		}
		
		// Each += here has a matching -= in DisableMenu. Removal works with a new delegate because
		// delegate equality compares target and method. Enabling twice without disabling would run
		// each callback twice.
		GooglePlusHelper.OnFirstLogin += new GooglePlusHelper.GoogleLoginAction(onFirstLoginCallback);

		
		MultiPlayerHelper.OnMultiPlayerStarted += new MultiPlayerHelper.MultiPlayerAction(onMultiPlayerStarted);
		MultiPlayerHelper.OnSelectionMessageReceived += new MultiPlayerHelper.MultiPlayerAction(onSelectionMessageReceived);
		MultiPlayerHelper.OnInvitationInboxCompletedEvent += new MultiPlayerHelper.MultiPlayerAction(onInvitationInboxCompletedEvent);
		
		MultiPlayerHelper.OnInvitationReceived +=new MultiPlayerHelper.MultiPlayerAction(onInvitationReceived);
		
		// A pending invite from elsewhere opens the invitation inbox as soon as this menu shows.
		if(isFromInvite){
			isFromInvite = false;
			GPGMultiplayer.showInvitationInbox();

		}
		checkVungleCount = 999f;

	}
	
	public override void DisableMenu (){
		
		// Clearing drag state stops the stand from resuming a spin from stale velocity when the
		// menu comes back.
		isMouseDown = false;
		velocityX = 0f ;
		
		GooglePlusHelper.OnFirstLogin -= new GooglePlusHelper.GoogleLoginAction(onFirstLoginCallback);
		
		MultiPlayerHelper.OnMultiPlayerStarted -= new MultiPlayerHelper.MultiPlayerAction(onMultiPlayerStarted);
		MultiPlayerHelper.OnSelectionMessageReceived -= new MultiPlayerHelper.MultiPlayerAction(onSelectionMessageReceived);
		MultiPlayerHelper.OnInvitationInboxCompletedEvent -= new MultiPlayerHelper.MultiPlayerAction(onInvitationInboxCompletedEvent);
		
		MultiPlayerHelper.OnInvitationReceived -=new MultiPlayerHelper.MultiPlayerAction(onInvitationReceived);
		
	}
	
	private void onFirstLoginCallback(bool isShow){
		PlayGameServices.submitScore("YOUR_SINGLE_PLAYER_LEADERBOARD_ID",GameData.Score1);	
		PlayGameServices.submitScore("YOUR_MULTI_PLAYER_LEADERBOARD_ID",GameData.Score2);	
		
		// Opens the multiplayer window after the first login, whether the login came from the
		// multiplayer button or the invite button.
		isShowMultiPlayerDialogWindow = true;
		// The invite button set this flag, so the flow goes on to the player selector after login.
		if(isRedirectToInvitation){
			isRedirectToInvitation = false;
			MultiPlayerHelper.showPlayerSelector();
		}
	}
	
	/// <summary>
	/// dir 0 and 1 step back and forward with wrap-around: 0 back gives 8, and 8 forward gives 0.
	/// dir 2 and 3 jump between groups, for example 3 gives 6 with dir 2 and 7 with dir 3. Any
	/// other dir changes nothing.
	/// </summary>
	private void menuSelection(int dir){
		
			if(dir == 0){
				if(selectedIndex == 0){
					selectedIndex = menuOptions.Length -1;
				}else{
					selectedIndex -= 1;
				}			
			}
			
			if(dir == 1){
				
				if(selectedIndex == menuOptions.Length -1){
					selectedIndex = 0;
				}else{
					selectedIndex += 1;
				}
				
			}

			if(dir == 2){
				if(selectedIndex > 6){
					selectedIndex = 2;
				}else if(selectedIndex < 2){
					selectedIndex = 7;
				}else if(selectedIndex == 2 || selectedIndex == 3 || selectedIndex == 4){
					selectedIndex = 6;
				}else if(selectedIndex == 5 || selectedIndex == 6){
					selectedIndex = 0;
				}
			}
			
			if(dir == 3){
				if(selectedIndex > 6){
					selectedIndex = 1;
				}else if(selectedIndex < 2){
					selectedIndex = 5;
				}else if(selectedIndex == 2 || selectedIndex == 3 || selectedIndex == 4){
					selectedIndex = 7;
				}else if(selectedIndex == 5 || selectedIndex == 6){
					selectedIndex = 4;
				}
			}
			

	}
	
	
	
	public override void UpdateMenu (){
	    playerCarDef = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>().playerCarDef;
		
		// Escape is the Android back key. Each press closes only the first open panel in this
		// order and goes back to the main menu when none is open.
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyDown(KeyCode.Escape)){
				if(isShowBuyDialogWindow){
					isShowBuyDialogWindow = false;
				}else if(isShowDialogWindow){
					isShowDialogWindow = false;
				}else if(isShowGameModeDialogWindow){
					isShowGameModeDialogWindow = false;
				}else if(isShowMultiPlayerDialogWindow){
					isShowMultiPlayerDialogWindow = false;
					// Closing the multiplayer window also cancels matchmaking, as its Cancel
					// button does.
					MultiPlayerHelper.cancelMultiplayer();
				}else if(showFreeCreditWindow){
					showFreeCreditWindow = false;
				}else{
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
				}
			}
		}
		
		// The A and D keys mirror the arrow buttons. The bounds checks keep the index in
		// 0..PLAYERCAR_LENGTH-1, and each change is saved at once.
		if(GameData.CURRENT_CAR_INDEX > 0 ){
			if(Input.GetKeyDown(KeyCode.A)){
				GameData.CURRENT_CAR_INDEX--;
				GameData.SaveGameData();
			}
		}
		
		if(GameData.CURRENT_CAR_INDEX < GarageCameraControl.PLAYERCAR_LENGTH-1){
			if(Input.GetKeyDown(KeyCode.D)){
				GameData.CURRENT_CAR_INDEX++;
				GameData.SaveGameData();
			}
		}
		
		// Runs before velocityX is read, so this frame's drag drives the rotation.
		rotateCarStand();
		
		// Below 0.01 the stand spins on its own at 25 degrees per second around local Z. Otherwise
		// the drag sets the Y angle directly.
		if(Mathf.Abs(velocityX) <= 0.01f){
			carStand.Rotate(0,0,25 * Time.smoothDeltaTime,Space.Self);
		}else{
			// A positive (rightward) drag lowers the Y angle by Gh.ScnToNormX(velocityX) times 150
			// degrees each frame.
			carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, carStand.localEulerAngles.y - Gh.ScnToNormX(velocityX) * 150f, carStand.localEulerAngles.z);
		}
		
		// Exponential decay. At 60 fps the factor is 3 × 0.0167 ≈ 0.05, so velocity loses about 5%
		// per frame until it drops under the 0.01 threshold.
		velocityX = Mathf.Lerp(velocityX,0f,3f * Time.deltaTime);
		
		checkVungleCount = checkVungleCount + Time.deltaTime;
		
		// Polls the bridge at most every 0.5 s instead of every frame.
		if(checkVungleCount > 0.5f){
			checkVungleCount = 0;
			isVungleVideoAvailable = GameData.CallAndroidMethodCurrentActivity("isVungleAdVideoAvailable", string.Empty) ==1;
		}
		
	
		
		// The end flag is consumed once. The congratulation dialog appears only if the video was
		// watched to the end.
		if(GameData.IsVungleVideoEnded){
			GameData.IsVungleVideoEnded = false;
			if(GameData.IsVungleVideoWatched){
				dialogTitle = "Congratulations!";
				dialogText = "You Earned 1000 Credit.";
				isShowDialogWindow = true;
			}
		}
	}
	
	private void rotateCarStand(){
		// Only a Moved touch updates velocity. A touch held still lets the last value decay.
		if(Input.touchCount > 0){
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Moved){
				deltaPosition = touch.deltaPosition;
				velocityX = deltaPosition.x;
				
				
			}
		}
		
		// The mouse path runs after the touch path, so when both are active in one frame the mouse
		// delta wins.
		if(Input.GetMouseButtonDown(0)){
			isMouseDown = true;
			currentMousePosition = Input.mousePosition;
			// Seeding lastMousePosition on press makes the first drag frame's delta zero.
			lastMousePosition = currentMousePosition;
		}
		
		
		if(Input.GetMouseButtonUp(0)){
			isMouseDown = false;
		}
		
		
		if(isMouseDown){
			currentMousePosition = Input.mousePosition;
			deltaPosition = currentMousePosition - lastMousePosition;
			lastMousePosition = currentMousePosition;
			
			velocityX = deltaPosition.x;
		}
	}
	
	
	
	public override void GuiMenu (){
		
		// One panel per GUI pass. All windows share id 0, and only one of them is ever drawn at a
		// time.
		if(isShowDialogWindow){
			dialogWindowRect = GUI.Window(0,dialogWindowRect, doDialogkWindow,string.Empty,new GUIStyle());
		}else if(isShowBuyDialogWindow){
			buyDialogWindowRect = GUI.Window(0,buyDialogWindowRect, doBuyDialogWindow,string.Empty,new GUIStyle());
		}else if(isShowMultiPlayerDialogWindow){
			multiPlayerWindowRect = GUI.Window(0,multiPlayerWindowRect, doMultiPlayerDialogWindow,string.Empty,new GUIStyle());
		}else if(isShowGameModeDialogWindow){
			if(GUI.Button(new Rect(Gh.getX(200),Gh.getY(130),Gh.getX(200),Gh.getY(200)),string.Empty,singlePlayerBtn)){
				isShowGameModeDialogWindow = false;
				GameData.CurrentGameType = GameType.SINGLE;
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECT_PLACE;
			}
			
			// The multiplayer choice needs a login. Without one, Login is called and
			// onFirstLoginCallback opens the multiplayer window later.
			if(GUI.Button(new Rect(Gh.getX(410),Gh.getY(130),Gh.getX(200),Gh.getY(200)),string.Empty,multiPlayerBtn)){
				isShowGameModeDialogWindow = false;
				if(!GameData.isSocialEnabled){
					GooglePlusHelper.Login();
				}else{
					isShowMultiPlayerDialogWindow = true;
				}
				
				
				// The data-usage alert is shown once per install. Because the plain dialog flag
				// comes first in GuiMenu's chain, the alert shows before the multiplayer window,
				// which appears after Continue.
				int isAlerted = PlayerPrefs.GetInt("isMultiAlerted",0);
				
				if(isAlerted == 0){	
					PlayerPrefs.SetInt("isMultiAlerted", 1);
					PlayerPrefs.Save();
					dialogTitle = "Alert";
					dialogText = "Multiplayer mode may increase your data usage. \n Prefer to use WIFI connection if available.";
					isShowDialogWindow = true;
				}
			}
			
			// Back here only closes the mode chooser and returns to the car panel.
			if(GUI.Button(new Rect(Gh.getX(20), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)),"Back",button)){
				isShowGameModeDialogWindow = false;
			}
		}else if(showFreeCreditWindow){
				
			GUI.DrawTexture(new Rect(Gh.getX(0),Gh.getY(0),Gh.getX(800),Gh.getY(480)),windowBg);
			
			
			// Once liked, a passive texture replaces the button, so the like reward can only be
			// requested once.
			if(isFbLiked){
				GUI.DrawTexture(new Rect(Gh.getX(30),Gh.getY(130),Gh.getX(200),Gh.getY(200)),likePassiveButton);
			}else{
				if(GUI.Button(new Rect(Gh.getX(30),Gh.getY(130),Gh.getX(200),Gh.getY(200)),string.Empty,likeBtn)){
					showFreeCreditWindow = false;
					GameData.CallAndroidMethodCurrentActivity("likeFacebook", string.Empty);
					dialogTitle = "Congratulations!";
					dialogText = "You earn 5000 credit.";
					// The app is left for the like, so the credit and dialog wait for
					// OnApplicationPause on resume, using the title and text set here.
					isShowDialogOnResume = true;
				}
			}
				
			AdvertiseItem videoAdItem = GameData.currentAdConfig.getAdvertiseItemByType("Video");
			
			// The video button is drawn only when the config enables the Vungle advertiser.
			// Whether it is clickable depends on the flag polled in UpdateMenu.
			if(videoAdItem.getAdvertiserByName("Vungle").getDisplayStatus()){	
				if(!isVungleVideoAvailable){
					GUI.DrawTexture(new Rect(Gh.getX(300),Gh.getY(130),Gh.getX(200),Gh.getY(200)),vunglePassiveButton);
					label.fontSize = (int)Gh.getX(25);
					GUI.Label(new Rect(Gh.getX(310),Gh.getY(345 + animYOffset),Gh.getX(0),Gh.getY(0)),"YOU CAN WATCH AGAIN LATER", label);
				}else{
					if(GUI.Button(new Rect(Gh.getX(300),Gh.getY(130),Gh.getX(200),Gh.getY(200)),string.Empty,vungleBtn)){
						showFreeCreditWindow = false;
						GameData.CallAndroidMethodCurrentActivity("showVungleAdVideo", string.Empty); 
					}
				}
			}
			
			if(GUI.Button(new Rect(Gh.getX(570),Gh.getY(130),Gh.getX(200),Gh.getY(200)),string.Empty,inviteBtn)){
				showFreeCreditWindow = false;
				
				// Without a login, the flag makes onFirstLoginCallback open the player selector
				// after logging in.
				if(!GameData.isSocialEnabled){
					isRedirectToInvitation = true;
					GooglePlusHelper.Login();
				}else{
					isShowMultiPlayerDialogWindow = true;
					MultiPlayerHelper.showPlayerSelector();
				}
			}

			
			if(GUI.Button(new Rect(Gh.getX(310), Gh.getY(390 + animYOffset), Gh.getX(175), Gh.getY(50)),"Close",button)){
				showFreeCreditWindow = false;
			}
		}else{
			GUI.DrawTexture(new Rect(Gh.getX(0f),Gh.getY(0f + animYOffset), Gh.getX(300), Gh.getY(60f)),titleTexture);
			// label is one shared style that each panel changes. Sections reset alignment to
			// MiddleLeft when done so the next drawer starts from a known state.
			label.fontSize = (int) Gh.getX(50);
			label.fontStyle = FontStyle.BoldAndItalic;
			
			GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + animYOffset), Gh.getX(0),Gh.getY(0)), "SELECT CAR",label);
			
			label.fontSize = (int) Gh.getX(25);
			label.alignment = TextAnchor.MiddleRight;
			label.fontStyle = FontStyle.Normal;
			// Right-aligned so the credit number ends at x 745, just left of the icon drawn at
			// 755.
			GUI.Label(new Rect(Gh.getX(745), Gh.getY(25 + animYOffset), Gh.getX(0),Gh.getY(0)), GameData.GetCredit().ToString(), label);
			label.alignment = TextAnchor.MiddleLeft;
			
			GUI.DrawTexture(new Rect(Gh.getX(755),Gh.getY(15 + animYOffset), Gh.getX(26),Gh.getY(26)),creditTexture);
			
			// The same bounds as the A/D keys in UpdateMenu.
			if(GameData.CURRENT_CAR_INDEX > 0){
				if(GUI.Button(new Rect(Gh.getX(20),Gh.getY(200 + animYOffset), Gh.getX(100),Gh.getX(100)),string.Empty,leftArrowBtn)){
					GameData.CURRENT_CAR_INDEX--;
					GameData.SaveGameData();
				}
			}
			
			if(GameData.CURRENT_CAR_INDEX < GarageCameraControl.PLAYERCAR_LENGTH-1){
				if(GUI.Button(new Rect(Gh.getX(685),Gh.getY(200 + animYOffset), Gh.getX(100),Gh.getX(100)),string.Empty,rightArrowBtn)){
					GameData.CURRENT_CAR_INDEX++;
					GameData.SaveGameData();
				}
			}
			
			// Car 0 counts as owned without isBuyed. Owned cars get customizing and Race, while
			// others get the purchase controls.
			if(playerCarDef.isBuyed || playerCarDef.carIndex == 0){
				
				button.fontSize = (int)Gh.getX(25);
				// Body color editing is offered only to the RACER player type.
				if(GameData.CurrentPlayerType == PlayerType.RACER){
					if(GUI.Button(new Rect(Gh.getX(307),Gh.getY(80 + animYOffset), Gh.getX(150),Gh.getY(40)),"Body Color",button)){
						GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECT_CARCOLOR;	
					}
				}
				
				if(GUI.Button(new Rect(Gh.getX(465),Gh.getY(80 + animYOffset), Gh.getX(150),Gh.getY(40)),"Wheels",button)){
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECT_CARWHEEL;	
				}
				if(GUI.Button(new Rect(Gh.getX(625),Gh.getY(80 + animYOffset), Gh.getX(150),Gh.getY(40)),"Upgrades",button)){
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_UPGRADES;	
				}
				
				button.fontSize = (int)Gh.getX(30);
				
				if(GUI.Button(new Rect(Gh.getX(620), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)),"Race",button)){
					isShowGameModeDialogWindow = true;	
				}
			}else{
				// The large background and the price button both call buyCar, so either area buys
				// the car.
				if(GUI.Button(new Rect(Gh.getX(315),Gh.getY(80 + animYOffset), Gh.getX(170),Gh.getY(170)),string.Empty, buyButtonBg)){
					buyCar();
				}
				
				buyButton.fontSize = (int)Gh.getX(38);
				if(GUI.Button(new Rect(Gh.getX(330),Gh.getY(165 + animYOffset), Gh.getX(140),Gh.getY(50)),playerCarDef.price.ToString(), buyButton)){
					buyCar();
				}
				
				GUI.DrawTexture(new Rect(Gh.getX(425), Gh.getY(170 + animYOffset), Gh.getX(41), Gh.getY(41)),creditTexture);
				
				if(playerCarDef.isNew){
					GUI.DrawTexture(new Rect(Gh.getX(280), Gh.getY(70 + animYOffset), Gh.getX(64), Gh.getY(64)),newTexture);
				}
			}
			
			button.fontSize = (int)Gh.getX(30);
			if(GUI.Button(new Rect(Gh.getX(20), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)),"Back",button)){
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;	
			}

			// Each stat is its base value plus its upgrade, shown as a bar in the lines below.
			float speed = (playerCarDef.speed + playerCarDef.acceUpgrade);
			float brake = (playerCarDef.brake + playerCarDef.wheelbrakeUpgrade);
			float maneuver = (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);
			
			label.fontSize = (int)Gh.getX(16);
			label.alignment = TextAnchor.MiddleRight;
			GUI.Label(new Rect(Gh.getX(330), Gh.getY(405 + animYOffset), Gh.getX(0), Gh.getY(0)),"Speed", label);
			// Bar width is 155 × stat. For example, speed 0.4 with a 0.2 upgrade gives 0.6 and a
			// 93-unit bar over a 155-unit background.
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(400 + animYOffset), Gh.getX(155 * speed), Gh.getY(15)), procBarActive);
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(400 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);
			
			GUI.Label(new Rect(Gh.getX(330), Gh.getY(425 + animYOffset), Gh.getX(0), Gh.getY(0)),"Break", label);
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(420 + animYOffset), Gh.getX(155 * brake), Gh.getY(15)), procBarActive);
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(420 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);
			
			GUI.Label(new Rect(Gh.getX(330), Gh.getY(445 + animYOffset), Gh.getX(0), Gh.getY(0)),"Maneuver", label);
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(440 + animYOffset), Gh.getX(155 * maneuver), Gh.getY(15)), procBarActive);
			GUI.DrawTexture(new Rect(Gh.getX(340),Gh.getY(440 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);
			
			if(GUI.Button(new Rect(Gh.getX(495), Gh.getY(10 + animYOffset), Gh.getX(165), Gh.getY(41.25f)), string.Empty, freeCreditBtn)){
				showFreeCreditWindow = true;
			}
			
			// Disable Ads is hidden once any credit has been bought, matching the interstitial
			// gate in StartMenu.
			if(GameData.BuyedCredit <= 0){
				if(GUI.Button(new Rect(Gh.getX(295), Gh.getY(10 + animYOffset), Gh.getX(165), Gh.getY(41.25f)), "Disable Ads", buy2Button)){
					dialogTitle = "Buy Credit";
					dialogText = "Buy credit and disable all ads in the game!";
					isShowBuyDialogWindow = true;
				}
			}
			label.alignment = TextAnchor.MiddleLeft;
		}
		
		if(isShowTempDialog){
			// OnGUI runs for each event of a frame (layout, input, repaint); the time counts on the repaint alone.
			float dialogDeltaTime = Event.current.type == EventType.Repaint ? Time.deltaTime : 0f;
			tempDialogCount += dialogDeltaTime;
			
			// The text stays fully opaque for 3 seconds of repaints, then alpha drops by deltaTime
			// per repaint. It goes from 1 to under 0.02 in about 0.98 s, so it lasts about 4 s in
			// all.
			if(tempDialogCount >= 3f){
				tempDialogAlpha -= dialogDeltaTime;
			}
			
			if(tempDialogAlpha < 0.02f){
				isShowTempDialog = false;
			}
			
			// GUI.color tints every later draw. It is set back to opaque white after the toast so
			// the rest of the GUI is not faded.
			GUI.color = new Color(1f, 1f, 1f, tempDialogAlpha);
			
			label.fontSize = (int)Gh.getX(30);
			label.alignment = TextAnchor.MiddleCenter;
			
			GUI.DrawTexture(new Rect(Gh.getX(200),Gh.getY(20),Gh.getX(400),Gh.getY(50)),windowBg);
			GUI.Label(new Rect(Gh.getX(400),Gh.getY(40),Gh.getX(0),Gh.getY(0)), tempDialogText, label);
			
			label.alignment = TextAnchor.MiddleLeft;
			GUI.color = new Color(1f, 1f, 1f, 1f);	
		}
	}
	
	public void OnApplicationPause(bool paused){
		// Unity calls this with false on resume. The pending like reward is granted there, saved,
		// and announced with the dialog text set at the click.
		if(!paused){
			if(isShowDialogOnResume){
				isFbLiked = true;
				GameData.EarnedCredit += 5000;
				PlayerPrefs.SetInt("isFbLiked",1);
				GameData.SaveGameData();
				isShowDialogOnResume = false;
				isShowDialogWindow = true;
			}
		}
	}
	
	private void doDialogkWindow(int windowID){
		
		// Coordinates inside GUI.Window callbacks are relative to the window rectangle.
		GUI.DrawTexture(new Rect(Gh.getX(0),Gh.getY(0),Gh.getX(410),Gh.getY(300)),windowBg);
		label.alignment = TextAnchor.MiddleCenter;
		
		label.fontSize = (int) Gh.getX(50);
		label.fontStyle = FontStyle.Bold;
		GUI.Label(new Rect(Gh.getX(150),Gh.getY(50),Gh.getX(100),Gh.getY(50)),dialogTitle,label);
		label.fontSize = (int) Gh.getX(30);
		label.fontStyle = FontStyle.Normal;
		GUI.Label(new Rect(Gh.getX(150),Gh.getY(110),Gh.getX(100),Gh.getY(50)),dialogText,label);
		
	
		if(GUI.Button(new Rect(Gh.getX(115), Gh.getY(220), Gh.getX(175), Gh.getY(50)),"Continue",button)){
			isShowDialogWindow = false;
		}
	}
	
	private void doBuyDialogWindow(int windowID){
		GUI.DrawTexture(new Rect(Gh.getX(0),Gh.getY(0),Gh.getX(410),Gh.getY(390)),windowBg);
		label.alignment = TextAnchor.MiddleCenter;
		
		label.fontSize = (int) Gh.getX(50);
		label.fontStyle = FontStyle.Bold;
		GUI.Label(new Rect(Gh.getX(150),Gh.getY(10),Gh.getX(100),Gh.getY(50)),dialogTitle,label);
		label.fontSize = (int) Gh.getX(30);
		label.fontStyle = FontStyle.Normal;
		GUI.Label(new Rect(Gh.getX(150),Gh.getY(50),Gh.getX(100),Gh.getY(50)),dialogText,label);
		
		GUI.DrawTexture(new Rect(Gh.getX(25),Gh.getY(110),Gh.getX(32),Gh.getY(32)),creditTexture);
		GUI.DrawTexture(new Rect(Gh.getX(15),Gh.getY(140),Gh.getX(50),Gh.getY(50)),credit2xTexure);
		GUI.DrawTexture(new Rect(Gh.getX(15),Gh.getY(180),Gh.getX(50),Gh.getY(50)),credit3xTexture);
		GUI.DrawTexture(new Rect(Gh.getX(15),Gh.getY(220),Gh.getX(50),Gh.getY(50)),credit4xTexture);
		GUI.DrawTexture(new Rect(Gh.getX(15),Gh.getY(260),Gh.getX(50),Gh.getY(50)),credit4xTexture);
		
		GUI.Label(new Rect(Gh.getX(115),Gh.getY(100),Gh.getX(100),Gh.getY(50)), "25.000 CREDIT + AD FREE", label);
		GUI.Label(new Rect(Gh.getX(115),Gh.getY(140),Gh.getX(100),Gh.getY(50)), "100.000 CREDIT + AD FREE", label);
		GUI.Label(new Rect(Gh.getX(115),Gh.getY(180),Gh.getX(100),Gh.getY(50)), "150.000 CREDIT + AD FREE", label);
		GUI.Label(new Rect(Gh.getX(115),Gh.getY(220),Gh.getX(100),Gh.getY(50)), "250.000 CREDIT + AD FREE", label);
		GUI.Label(new Rect(Gh.getX(115),Gh.getY(260),Gh.getX(100),Gh.getY(50)), "500.000 CREDIT + AD FREE", label);
		// Each buy button closes the dialog before passing its product id to the bridge's buyCoin
		// method.
		if(GUI.Button(new Rect(Gh.getX(280), Gh.getY(110), Gh.getX(110), Gh.getY(35)),"BUY 1$",buy2Button)){
			isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity("buyCoin","hwracer_credit_001");
		}
		
		if(GUI.Button(new Rect(Gh.getX(280), Gh.getY(150), Gh.getX(110), Gh.getY(35)),"BUY 3$",buy2Button)){
			isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity("buyCoin","hwracer_credit_003");
		}
		
		if(GUI.Button(new Rect(Gh.getX(280), Gh.getY(190), Gh.getX(110), Gh.getY(35)),"BUY 4$",buy2Button)){
			isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity("buyCoin","hwracer_credit_004");
		}
		
		if(GUI.Button(new Rect(Gh.getX(280), Gh.getY(230), Gh.getX(110), Gh.getY(35)),"BUY 6$",buy2Button)){
			isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity("buyCoin","hwracer_credit_005");
		}
		
		if(GUI.Button(new Rect(Gh.getX(280), Gh.getY(270), Gh.getX(110), Gh.getY(35)),"BUY 10$",buy2Button)){
			isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity("buyCoin","hwracer_credit_006");
		}
		
		if(GUI.Button(new Rect(Gh.getX(115), Gh.getY(320), Gh.getX(175), Gh.getY(50)),"Cancel",button)){
			isShowBuyDialogWindow = false;
		}
		
	}
	
	private void doMultiPlayerDialogWindow(int windowID){
		GUI.DrawTexture(new Rect(Gh.getX(0),Gh.getY(0),Gh.getX(410),Gh.getY(390)),windowBg);
		label.alignment = TextAnchor.MiddleCenter;
		
		label.fontSize = (int) Gh.getX(50);
		label.fontStyle = FontStyle.Bold;
		GUI.Label(new Rect(Gh.getX(150),Gh.getY(20),Gh.getX(100),Gh.getY(50)),"Multiplayer",label);
		label.fontSize = (int) Gh.getX(30);
		label.fontStyle = FontStyle.Normal;
		
		// Only the connected state leaves this window by itself: the room creator goes straight to
		// the place selection as MULTI. A non-creator waits until onSelectionMessageReceived closes the window.
		switch(MultiPlayerHelper.MP_CONN_CURRENT_STATE){
			case MultiPlayerHelper.MP_CONN_STATE_DISCONNECTED:
				// The three ways into a match, offered while no connection exists.
				if(GUI.Button(new Rect(Gh.getX(10),Gh.getY(90), Gh.getX(390), Gh.getY(60)),"Start Quick Match",buy2Button	)){
					MultiPlayerHelper.startQuickMatch();
				}
				
				if(GUI.Button(new Rect(Gh.getX(10),Gh.getY(157), Gh.getX(390), Gh.getY(60)),"Invite Your Friends",buy2Button	)){
					MultiPlayerHelper.showPlayerSelector();
				}
				
				if(GUI.Button(new Rect(Gh.getX(10),Gh.getY(225), Gh.getX(390), Gh.getY(60)),"Invitation Inbox",buy2Button	)){
					MultiPlayerHelper.showInvitationInbox();
				}
			break;
			
			case MultiPlayerHelper.MP_CONN_STATE_WAITING:
				GUI.Label(new Rect(Gh.getX(160),Gh.getY(150),Gh.getX(100),Gh.getY(50)),"Waitting For Other Player...",label);
			break;
			
			case MultiPlayerHelper.MP_CONN_STATE_OK:
				if(MultiPlayerHelper.isRoomCreator){
					GUI.Label(new Rect(Gh.getX(160),Gh.getY(150),Gh.getX(100),Gh.getY(50)),"Initialising...",label);
					
					isShowMultiPlayerDialogWindow = false;
					GameData.CurrentGameType = GameType.MULTI;
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECT_PLACE;
				}else{
					// A joining player sees the host's name, once known, while the host picks
					// location and mode.
					if(MultiPlayerHelper.opponentParticipant != null){
						GUI.Label(new Rect(Gh.getX(160),Gh.getY(140),Gh.getX(100),Gh.getY(50)), "HOST: " + MultiPlayerHelper.opponentParticipant.displayName,label);
						GUI.Label(new Rect(Gh.getX(160),Gh.getY(170),Gh.getX(100),Gh.getY(50)),MultiPlayerHelper.opponentParticipant.displayName + " is Selecting Location & Game Mode",label);
					}else{
						GUI.Label(new Rect(Gh.getX(160),Gh.getY(150),Gh.getX(100),Gh.getY(50)),"Initialising...",label);
					}
				}
			break;
		}
		
		// Cancel both hides the window and cancels the matchmaking in progress.
		if(GUI.Button(new Rect(Gh.getX(115), Gh.getY(320), Gh.getX(175), Gh.getY(50)),"Cancel",button)){
			isShowMultiPlayerDialogWindow = false;
			MultiPlayerHelper.cancelMultiplayer();
		}
		
	}
	
	
	
	private void onMultiPlayerStarted(string param){
	}
		
	
	private void onSelectionMessageReceived(string param){
			// Closes the window once the joining player gets the host's selection.
			isShowMultiPlayerDialogWindow = false;
	}
	
	private void onInvitationInboxCompletedEvent(string param){
		// Reopens the multiplayer window after the inbox closes so connection progress shows.
		isShowMultiPlayerDialogWindow = true;
	}
	
	private void onInvitationReceived(string param){
		// An incoming invitation opens the inbox directly, without going through the multiplayer
		// window.
		GPGMultiplayer.showInvitationInbox();
	}
	
	private void buyCar(){
		// A price equal to the credit is allowed. With 12000 credit and price 10000, UsedCredit
		// rises by 10000 before the car is marked bought and saved.
		if(playerCarDef.price <= GameData.GetCredit()){
			GameData.UsedCredit += playerCarDef.price;
			GameData.SaveGameData();
			playerCarDef.isBuyed = true;
			playerCarDef.save();
			
			// The event label is the car index followed by ". Runner", for example "3. Runner".
			GameData.trackEvent("car","buy",playerCarDef.carIndex + ". Runner",1);
		}else{
			// Short on credit, the buy dialog opens with this title and text.
			dialogTitle = "Not Enough Credit!";
			dialogText = "Earn more credit to get this car or buy credits.";
			isShowBuyDialogWindow = true;
		}
	}
	
	/// <summary>
	/// Static toast state, so showTempDialog works without an instance. Whichever SelectCar runs
	/// GuiMenu draws the toast.
	/// </summary>
	static bool isShowTempDialog = false;
	
	static float tempDialogCount = 0;
	static string tempDialogText = string.Empty;
	
	public static void showTempDialog(string txt){
		isShowTempDialog = true;
		// Resetting the count and alpha makes a new call restart the full 3-second display, even
		// while an earlier toast is fading.
		tempDialogCount = 0f;
		tempDialogAlpha = 1f;
		
		tempDialogText = txt;
	}
}
