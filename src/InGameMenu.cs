/*
 * Drives the in-race HUD. StartMenu moves the HUD elements horizontally through Gh.getNormX,
 * caches the button click components and loads the one-time help flags from PlayerPrefs.
 * EnableMenu picks which controls, recording button and multiplayer panel are visible. UpdateMenu
 * refreshes speed, distance, score, combo and timer each frame and handles button clicks, while
 * GuiMenu draws the first-run hints with immediate-mode GUI. The tip hint spans both methods:
 * GuiMenu raises isTipHelpShowing, UpdateMenu freezes time while it is set, and the Continue
 * button restores it.
 */
using System.Linq;
using UnityEngine;

public class InGameMenu : BaseMenuControl
{

	public GameObject combo;
	public GameObject cameraBtn;
	public GameObject pauseBtn;
	public GameObject leaveTheMatchBtn;
	public GameObject recBtn;

	public static bool showWhiteBg = false;

	public EasyFontTextMesh speedText;
	public EasyFontTextMesh speedTitleText;
	public EasyFontTextMesh distanceText;
	public EasyFontTextMesh distanceTitleText;
	public EasyFontTextMesh scoreText;
	public EasyFontTextMesh scoreTitleText;
	public EasyFontTextMesh comboText;
	public EasyFontTextMesh comboTitleText;
	public EasyFontTextMesh opScoreText;
	public EasyFontTextMesh opScoreTitleText;
	public EasyFontTextMesh timeTitleText;
	public EasyFontTextMesh timeText;
	public GUITexture highSpeedIcon;
	public GUITexture mirrorBg;
	public GUITexture recBtnGUI;


	/// <summary>
	/// Swapped into recBtnGUI by the record toggle: this texture while idle, stopRecBtnTexture
	/// while recording.
	/// </summary>
	public Texture recBtnTexture;
	
	public Texture stopRecBtnTexture;
	
	private ButtonClickEvent cameraBtnEvent;
	private ButtonClickEvent pauseEvent;
	private ButtonClickEvent leaveTheMatchEvent;
	private ButtonClickEvent recEvent;

	public GameObject steeringModeTiltManuel;
	public GameObject steeringModeTiltAuto;
	public GameObject steeringModeTouchManuel;
	public GameObject steeringModeTouchAuto;
	public GameObject swipeModeTouchManuel;
	public GameObject swipeModeTouchAuto;
	public GameObject keyboardButtons;
	public GameObject multiPlayerContainer;

	private Color whiteBgTranscolor = new Color(1f,1f,1f, 0.0f);

	public Transform steer1;
	public Transform steer2;



	public GUIStyle leftHelpBtn;
	public GUIStyle rightHelpBtn;
	public GUIStyle tipLabelBg;
	public GUIStyle button;
	public GUIStyle tipLabel;

	public Texture tipLabelBg2;


	/// <summary>
	/// isTipHelpShowed persists across sessions through PlayerPrefs, while isTipHelpShowing is true
	/// only while the tip panel is on screen and keeps the game paused.
	/// </summary>
	private bool isTipHelpShowed = false;
	private bool isTipHelpShowing = false;

	private bool isAcceHelpShowed = false;
	private bool isBrakeHelpShowed = false;
	private bool isSteerHelpShowed = false;
	private bool isCamHelpShowed = false;

	/// <summary>
	/// Seconds the camera hint has been drawn; after 12 the hint hides for this session without
	/// being saved.
	/// </summary>
	private float camHelpTimeout = 0.0f;

	/// <summary>
	/// Displayed swipe wheel angle in degrees, kept between frames so it can ease back to centre.
	/// </summary>
	private float steerAngle = 0;

	private float tipAlpha = 1f;

	/// <summary>
	/// Previous smoothed speed, which is the state of the moving average in UpdateMenu.
	/// </summary>
	private float oldSpeed = 0;

	public override void StartMenu()
	{
		mirrorBg.enabled = true;

		// Each element keeps its y and z, and only x goes through Gh.getNormX. Running this again
		// would pass an already adjusted x through it a second time.
		speedText.transform.position = new Vector3(Gh.getNormX(speedText.transform.position.x), speedText.transform.position.y, speedText.transform.position.z);
		speedTitleText.transform.position = new Vector3(Gh.getNormX(speedTitleText.transform.position.x), speedTitleText.transform.position.y, speedTitleText.transform.position.z);
		distanceText.transform.position = new Vector3(Gh.getNormX(distanceText.transform.position.x), distanceText.transform.position.y, distanceText.transform.position.z);
		distanceTitleText.transform.position = new Vector3(Gh.getNormX(distanceTitleText.transform.position.x), distanceTitleText.transform.position.y, distanceTitleText.transform.position.z);
		scoreText.transform.position = new Vector3(Gh.getNormX(scoreText.transform.position.x), scoreText.transform.position.y, scoreText.transform.position.z);
		scoreTitleText.transform.position = new Vector3(Gh.getNormX(scoreTitleText.transform.position.x), scoreTitleText.transform.position.y, scoreTitleText.transform.position.z);
		timeText.transform.position = new Vector3(Gh.getNormX(timeText.transform.position.x), timeText.transform.position.y, timeText.transform.position.z);
		timeTitleText.transform.position = new Vector3(Gh.getNormX(timeTitleText.transform.position.x), timeTitleText.transform.position.y, timeTitleText.transform.position.z);

		combo.transform.position = new Vector3(Gh.getNormX(combo.transform.position.x), combo.transform.position.y, combo.transform.position.z);
		comboText.transform.position = new Vector3( Gh.getNormX(comboText.transform.position.x), comboText.transform.position.y, comboText.transform.position.z);
		comboTitleText.transform.position = new Vector3(Gh.getNormX(comboTitleText.transform.position.x), comboTitleText.transform.position.y, comboTitleText.transform.position.z);

		steer1.position = new Vector3(Gh.getNormX(steer1.position.x), steer1.position.y, steer1.position.z);
		steer2.position = new Vector3(Gh.getNormX(steer2.position.x), steer2.position.y, steer2.position.z);

		// Cached once here and polled by UpdateMenu every frame, so StartMenu has to run before
		// it.
		cameraBtnEvent = cameraBtn.GetComponent<ButtonClickEvent>();
		pauseEvent = pauseBtn.GetComponent<ButtonClickEvent>();
		leaveTheMatchEvent = leaveTheMatchBtn.GetComponent<ButtonClickEvent>();
		recEvent = recBtn.GetComponent<ButtonClickEvent>();
		// A stored value other than 0 counts as shown, and a missing key reads as 0, so a new
		// player sees every hint.
		isTipHelpShowed = PlayerPrefs.GetInt("isTipHelpShowed",0) != 0;

		isAcceHelpShowed = PlayerPrefs.GetInt("isAcceHelpShowed", 0) != 0;
		isBrakeHelpShowed = PlayerPrefs.GetInt("isBrakeHelpShowed", 0) != 0;
		isSteerHelpShowed = PlayerPrefs.GetInt("isSteerHelpShowed", 0) != 0;
		isCamHelpShowed = PlayerPrefs.GetInt("isCamHelpShowed", 0) != 0;

	}

	public override void EnableMenu()
	{
		// Recording is offered only in single-player on devices that support it, and a paused
		// recording resumes when the HUD returns.
		if (Everyplay.IsRecordingSupported() && GameData.CurrentGameType == GameType.SINGLE)
		{
			recBtn.SetActive(true);
			
			if(Everyplay.IsPaused()){
				Everyplay.ResumeRecording();
			}
			
		}
		else
		{
			recBtn.SetActive(false);
		}

		// The banner is shown only when the ad config marks it for display; DisableMenu makes the
		// matching delayed call on leaving.
		AdvertiseItem advertiseItem = GameData.currentAdConfig.getAdvertiseItemByType("Banner");

		if (advertiseItem.getDisplayStatus()){
			GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");
		}

		speedTitleText.Text = "Speed";
		distanceTitleText.Text = "Distance";
		scoreTitleText.Text = "Score";
		comboTitleText.Text = "Combo";

		// Every control layout is hidden first, and the switch then turns on the one that matches
		// the steer mode and acceleration mode, so no layout from an earlier mode stays visible.
		steeringModeTiltManuel.SetActive(false);
		steeringModeTiltAuto.SetActive(false);
		steeringModeTouchManuel.SetActive(false);
		steeringModeTouchAuto.SetActive(false);
		swipeModeTouchManuel.SetActive(false);
		swipeModeTouchAuto.SetActive(false);
		keyboardButtons.SetActive(false);

		if (GameData.CurrentGameType == GameType.MULTI)
		{
			// Multiplayer has no pause button, and its panel shows the opponent's name and the
			// match timer.
			pauseBtn.SetActive(false);
			multiPlayerContainer.SetActive(true);
			opScoreTitleText.Text = MultiPlayerHelper.opponentParticipant.displayName;
			timeTitleText.Text = "Time";
		}
		else
		{
			pauseBtn.SetActive(true);
			multiPlayerContainer.SetActive(false);
		}
		
		switch (GameData.CurrentSteerMode)
		{
		case SteerMode.TILT:
			switch (GameData.CurrentAcceMode)
			{
			case AcceMode.MANUEL:
				steeringModeTiltManuel.SetActive(true);
				break;
			case AcceMode.AUTO:
				steeringModeTiltAuto.SetActive(true);
				break;
			}
			break;
		case SteerMode.TOUCH:
			switch (GameData.CurrentAcceMode)
			{
			case AcceMode.MANUEL:
				steeringModeTouchManuel.SetActive(true);
				break;
			case AcceMode.AUTO:
				steeringModeTouchAuto.SetActive(true);
				break;
			}
			break;
		case SteerMode.SWIPE:
			switch (GameData.CurrentAcceMode)
			{
			case AcceMode.MANUEL:
				swipeModeTouchManuel.SetActive(true);
				break;
			case AcceMode.AUTO:
				swipeModeTouchAuto.SetActive(true);
				break;
			}
			break;
		}
		


		// Fonts and offsets are rescaled through Gh.getX and Gh.getY on every enable. These
		// GUIStyle objects are the ones GuiMenu draws with.
		leftHelpBtn.fontSize = (int)Gh.getX(25f);
		rightHelpBtn.fontSize = (int)Gh.getX(25f);
		tipLabel.fontSize = (int)Gh.getX(22f);
		leftHelpBtn.contentOffset = new Vector2(Gh.getX(-10f), Gh.getY(1f));
		rightHelpBtn.contentOffset = new Vector2(Gh.getX(10f), Gh.getY(1f));
		tipLabelBg.contentOffset = new Vector2(0f,  Gh.getY(-30f));
		button.fontSize = (int)Gh.getX(25f);
		tipLabelBg.fontSize = (int)Gh.getX(25f);


	}

	public override void DisableMenu()
	{
		AdvertiseItem advertiseItem = GameData.currentAdConfig.getAdvertiseItemByType("Banner");

		if (advertiseItem.getDisplayStatus()){
			GameData.CallAndroidMethodCurrentActivity("showBannerAdDelayed", "1");
		}
	}

	public override void UpdateMenu()
	{
		// This is reapplied every frame while the tip panel is up. Only the Continue button in
		// GuiMenu clears the flag and sets the scale back to 1.
		if (isTipHelpShowing)
		{
			Time.timeScale = 0;
		}

		if (GameData.CurrentGameType == GameType.MULTI)
		{
			opScoreText.Text = MultiPlayerHelper.otherScore.ToString();
			timeText.Text = MultiPlayerHelper.MultiTimeCount.ToString();
			if(MultiPlayerHelper.MultiTimeCount <= 10){
				
				timeText.FontColorBottom = Color.red;
				timeText.FontColorTop = Color.red;
				
			}
		}

		// Exponential smoothing of the readout keeps 90% of the old value and takes 10% of the
		// live speed each frame. Starting from 0 at a steady 100, the readings go 10, 19, 27.1 and
		// close in on 100.
		float currentSpeed = oldSpeed * 0.9f + PlayerCarControl.currentSpeed * 0.1f;

		oldSpeed = currentSpeed;
		comboTitleText.Text = "Combo";
		// A metricType of 0 shows kilometres and 1 converts to miles with MPH_COEF; any other
		// value leaves both texts as they were.
		switch (GameData.metricType)
		{
		case 0:
			distanceText.Text = string.Format("{0:0.00} km", InGameStatics.distance);
			speedText.Text = Mathf.Round(currentSpeed).ToString() + " km/h";
			break;
		case 1:
			distanceText.Text = string.Format("{0:0.00} mi", InGameStatics.distance * GameData.MPH_COEF);
			speedText.Text = Mathf.Round(currentSpeed*GameData.MPH_COEF).ToString() + " mph";
			break;
		}

		scoreText.Text = InGameStatics.score.ToString();

		// The combo object is toggled only when its state differs, and it is hidden whenever the
		// close overtake count is zero or less.
		if (InGameStatics.closeOverTakeComboCount > 0)
		{
			if (!combo.activeSelf)
			{
				combo.SetActive(true);
			}

			comboText.Text = InGameStatics.closeOverTakeComboCount.ToString();
		}
		else
		{
			if (combo.activeSelf)
			{
				combo.SetActive(false);
			}
		}

		// Only one of camera, pause or leave is acted on in a frame, checked in that order. The
		// camera type cycles 0, 1, 2, 0, and a press also dismisses the camera hint for good.
		if (cameraBtnEvent.getIsClicked())
		{
			GameData.CAMERA_TYPE++;
			
			if (GameData.CAMERA_TYPE > 2)
			{
				GameData.CAMERA_TYPE = 0;
			}

			isCamHelpShowed = true;
			PlayerPrefs.SetInt("isCamHelpShowed", 1);
			GameData.SaveGameData();
		}
		else if (pauseEvent.getIsClicked())
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PAUSE_MENU;
		}
		else if (leaveTheMatchEvent.getIsClicked())
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_LEFT_MULTIPLAYER;
		}

		if (recEvent.getIsClicked())
		{
			// Toggles recording and swaps the button texture to match. isRecVideo is set on start
			// and is not cleared on stop.
			if(Everyplay.IsRecording()){
				Everyplay.StopRecording();
				recBtnGUI.texture = recBtnTexture;
			}else{
				Everyplay.StartRecording();
				recBtnGUI.texture = stopRecBtnTexture;
				InGameStatics.isRecVideo = true;
			}
		}

		// The icon tests the raw speed, not the smoothed readout. The same high speed appears in
		// the tip text.
		if (PlayerCarControl.currentSpeed >= GameData.HIGH_SPEED)
		{
			highSpeedIcon.enabled = true;
		}
		else
		{
			highSpeedIcon.enabled = false;
		}

		if (GameData.CurrentSteerMode == SteerMode.SWIPE)
		{
			// Any nonzero input snaps the wheel to 40 degrees per unit of steering, and at zero it
			// eases back. With steerAngle 40 and a 0.02 s frame the factor is 0.1, which gives 36
			// and then 32.4.
			if (Mathf.Abs(PlayerCarControl.steeringAngle) > 0f)
			{
				steerAngle = PlayerCarControl.steeringAngle * 40;
			}
			else
			{
				steerAngle = Mathf.Lerp(steerAngle, PlayerCarControl.steeringAngle * 40, 5f*Time.deltaTime);
			}
			
			// AUTO rotates steer1 and MANUEL rotates steer2, with the angle negated for the z
			// rotation.
			switch (GameData.CurrentAcceMode)
			{
			case AcceMode.AUTO:
				steer1.localEulerAngles = Vector3.forward*(-steerAngle);
				break;
			case AcceMode.MANUEL:
				steer2.localEulerAngles = Vector3.forward*(-steerAngle);
				break;
			}
			
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			// Escape, the Android back key, pauses only in single-player and does nothing here in
			// multiplayer.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (GameData.CurrentGameType == GameType.SINGLE)
				{
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PAUSE_MENU;
				}

			}
		}
		
		

	}

	public override void GuiMenu()
	{
		// The hint pulses with the absolute sine of tipAlpha, floored at 0.35 so it never fully
		// fades. At 2 per second, one pulse lasts about 1.57 s.
		if (!isCamHelpShowed)
		{
			tipAlpha += 2 * Time.deltaTime;
			GUI.color = new Color(1f, 1f, 1f, Mathf.Max(0.35f, Mathf.Abs(Mathf.Sin(tipAlpha))));
			GUI.DrawTexture(new Rect(Gh.getX(45), Gh.getY(120), Gh.getX(250), Gh.getY(50)), tipLabelBg2);
			GUI.Label(new Rect(Gh.getX(35), Gh.getY(122), Gh.getX(250), Gh.getY(60)),
				"Touch To Change Camera Angle", tipLabel);
			GUI.color = new Color(1f, 1f, 1f, 1f);
			camHelpTimeout += Time.deltaTime;

			// The timeout hides the hint only for this session. Unlike a camera click, it writes
			// nothing to PlayerPrefs.
			if (camHelpTimeout > 12f)
			{
				isCamHelpShowed = true;
			}
		}

		// Tilt with manual acceleration gets two tap-to-dismiss areas, accelerate on the right and
		// brake on the left, and touch steering gets a single steering hint. Each dismissal is
		// saved at once.
		if (GameData.CurrentSteerMode == SteerMode.TILT && GameData.CurrentAcceMode == AcceMode.MANUEL)
		{
			if (!isAcceHelpShowed)
			{
				if (GUI.Button(new Rect(Gh.getX(530f), Gh.getY(320f), Gh.getX(270f), Gh.getY(160f)),
					"Acceleration Area", rightHelpBtn))
				{
					isAcceHelpShowed = true;
					PlayerPrefs.SetInt("isAcceHelpShowed", 1);
					PlayerPrefs.Save();
				}
			}

			if (!isBrakeHelpShowed)
			{
				if (GUI.Button(new Rect(Gh.getX(0f), Gh.getY(320f), Gh.getX(270f), Gh.getY(160f)),
					"Brake Area", leftHelpBtn))
				{
					isBrakeHelpShowed = true;
					PlayerPrefs.SetInt("isBrakeHelpShowed", 1);
					PlayerPrefs.Save();
				}
			}
		}
		else if (GameData.CurrentSteerMode == SteerMode.TOUCH && !isSteerHelpShowed)
		{
			if (GUI.Button(new Rect(Gh.getX(0f), Gh.getY(320f), Gh.getX(270f), Gh.getY(160f)),
				"Steering Area", leftHelpBtn))
			{
				isSteerHelpShowed = true;
				PlayerPrefs.SetInt("isSteerHelpShowed", 1);
				PlayerPrefs.Save();
			}
		}

		// Appears once InGameStatics.distance passes 0.1. Setting isTipHelpShowing makes the next
		// UpdateMenu freeze time.
		if (!isTipHelpShowed && InGameStatics.distance > 0.1f)
		{
			isTipHelpShowing = true;

			GUI.Label( new Rect(Gh.getX(200f), Gh.getY(150f), Gh.getX(400f), Gh.getY(150f)), "Near miss cars above high speed (" + GameData.HIGH_SPEED +" km/s) to earn bonus credits", tipLabelBg);
			

			if (
				GUI.Button(new Rect(Gh.getX(325f), Gh.getY(255f), Gh.getX(150f), Gh.getY(40f)), "Continue", button))
			{

				// Continue clears the showing flag, restores normal time and saves the shown flag,
				// so the tip does not return.
				isTipHelpShowing = false;
				isTipHelpShowed = true;
				Time.timeScale = 1;
				PlayerPrefs.SetInt("isTipHelpShowed", 1);
				PlayerPrefs.Save();
			}

		}
	}


}
