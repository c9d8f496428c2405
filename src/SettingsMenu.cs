/*
 * Settings screen. It flips steering, acceleration, music, sound, graphics quality and distance
 * units, all stored on GameData, and offers sign-in for Google Plus and Facebook. Raising graphics
 * quality goes through a confirmation window. While that window is up, GuiMenu draws only the
 * window. A login handler is attached in EnableMenu and removed in DisableMenu. The Finish button
 * and the Android back key save GameData and return to PREV_GAME_STATE, the state that opened this
 * menu.
 */
using UnityEngine;

public class SettingsMenu : BaseMenuControl {

	public Texture titleTexture, sliderBgTexture, windowBg;
	public GUIStyle label, button, settingsButton, googleBtn, facebookBtn;
	public GUISkin SliderSkin;
	
	/// <summary>
	/// Built once in StartMenu. GUI.Window's returned rect is stored back here each pass.
	/// </summary>
	private Rect dialogWindowRect;
	private bool isShowDialogWindow = false;
	private string dialogText = string.Empty;
	private string dialogTitle = string.Empty;

	public override void StartMenu() {
		dialogWindowRect = new Rect(Gh.getX(200), Gh.getY(75), Gh.getX(445), Gh.getY(300));
	}
	
	public override void EnableMenu() {
		
		button.fontSize = (int)Gh.getX(30);
		settingsButton.fontSize = (int)Gh.getX(25);
		googleBtn.fontSize = (int)Gh.getX(25);
		facebookBtn.fontSize = (int)Gh.getX(25);
		// The slider track and thumb sizes are set on the skin itself, so they apply wherever
		// SliderSkin is used.
		SliderSkin.horizontalSlider.fixedHeight = (int)Gh.getY(40);
		SliderSkin.horizontalSliderThumb.fixedWidth = (int)Gh.getX(44);
		SliderSkin.horizontalSliderThumb.fixedHeight = (int)Gh.getX(44);
		
		// Paired with the removal in DisableMenu, so the handler is attached only while this menu
		// is enabled.
		GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;
	}
	
	public override void DisableMenu() {
		GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
	}

	public override void UpdateMenu() {
		
		if(Application.platform == RuntimePlatform.Android){	// On Android, go back steps
			if(Input.GetKeyDown(KeyCode.Escape)){
				GameData.SaveGameData();
				GameStates.CURRENT_GAME_STATE = GameStates.PREV_GAME_STATE;
			}
		}
		
	}
	
	public override void GuiMenu() {
		// While the dialog is open, none of the settings controls are drawn, so they can't be
		// pressed behind it.
		if(isShowDialogWindow){
			dialogWindowRect = GUI.Window(0, dialogWindowRect, doGfxDialogWindow, string.Empty, new GUIStyle());
		}else{
			
			GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + animYOffset), Gh.getX(300),Gh.getY(60)), titleTexture);
				
			label.fontSize = (int)Gh.getX(50);	
			GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0f), Gh.getY(0f)), "SETTINGS", label);	
			label.fontSize = (int)Gh.getX(25);
			label.fontStyle = FontStyle.Bold;
			label.alignment = TextAnchor.MiddleCenter;
			
			GUI.Label(new Rect(Gh.getX(100), Gh.getY(100 + animYOffset), Gh.getX(0), Gh.getY(0)), "STEERING", label);
			// Stays empty if the mode is none of the three, which leaves the button blank.
			string modeStr = string.Empty;
			switch(GameData.CurrentSteerMode){
				case SteerMode.TILT: modeStr = "TILT"; break;
				case SteerMode.TOUCH: modeStr = "TOUCH"; break;
				case SteerMode.SWIPE: modeStr = "SWIPE"; break;
			}

			if(GUI.Button(new Rect(Gh.getX(25), Gh.getY(120 + animYOffset), Gh.getX(150), Gh.getY(40)), modeStr, settingsButton)){
				// Each click advances TILT → SWIPE → TOUCH → TILT.
				if(GameData.CurrentSteerMode == SteerMode.TILT){
					GameData.CurrentSteerMode = SteerMode.SWIPE;
				}else if(GameData.CurrentSteerMode == SteerMode.SWIPE){
					GameData.CurrentSteerMode = SteerMode.TOUCH;
				}else if(GameData.CurrentSteerMode == SteerMode.TOUCH){
					GameData.CurrentSteerMode = SteerMode.TILT;
				}
			}
			
			GUI.Label(new Rect(Gh.getX(260), Gh.getY(100 + animYOffset), Gh.getX(0), Gh.getY(0)), "ACCELERATION", label);
			if(GUI.Button(new Rect(Gh.getX(190), Gh.getY(120 + animYOffset), Gh.getX(150), Gh.getY(40)), GameData.CurrentAcceMode==AcceMode.MANUEL?"MANUEL":"AUTO", settingsButton)){
			if(GameData.CurrentAcceMode==AcceMode.MANUEL){
					GameData.CurrentAcceMode = AcceMode.AUTO;
				}else{
					GameData.CurrentAcceMode = AcceMode.MANUEL;
				}
			}
			
			
			GUI.Label(new Rect(Gh.getX(460), Gh.getY(100 + animYOffset), Gh.getX(0), Gh.getY(0)), "MUSIC", label);
			if(GUI.Button(new Rect(Gh.getX(425), Gh.getY(120 + animYOffset), Gh.getX(70), Gh.getY(40)), GameData.IsMusic?"ON":"OFF", settingsButton)){
				GameData.IsMusic = !GameData.IsMusic;
			}
			
			GUI.Label(new Rect(Gh.getX(460), Gh.getY(200 + animYOffset), Gh.getX(0), Gh.getY(0)), "SOUND", label);
			if(GUI.Button(new Rect(Gh.getX(425), Gh.getY(220 + animYOffset), Gh.getX(70), Gh.getY(40)), GameData.IsSound?"ON":"OFF", settingsButton)){
				GameData.IsSound = !GameData.IsSound;
			}
			
			GUI.Label(new Rect(Gh.getX(100), Gh.getY(200 + animYOffset), Gh.getX(0), Gh.getY(0)), "GFX QUALITY", label);
			
			//disable gfx button
			if(GameStates.PREV_GAME_STATE == GameStates.GAME_STATE_PAUSE_MENU){
				settingsButton.normal.textColor = new Color (0.5f, 0.5f, 0.5f);
				settingsButton.active.textColor = new Color (0.5f, 0.5f, 0.5f);
				settingsButton.hover.textColor = new Color (0.5f, 0.5f, 0.5f);
			}
			
			// GUI.Button comes first in the condition so the button is always drawn. With the
			// state check first, short-circuiting would skip drawing it.
			if(GUI.Button(new Rect(Gh.getX(25), Gh.getY(220 + animYOffset), Gh.getX(150), Gh.getY(40)), GameData.CurrentGfxQuality==GfxQuality.LOW?"NORMAL":"HIGH", settingsButton)
				&& GameStates.PREV_GAME_STATE != GameStates.GAME_STATE_PAUSE_MENU){
				
				// LOW is labelled NORMAL. Raising to HIGH waits for the dialog's Continue, while
				// lowering applies quality level 0 at once.
				if(GameData.CurrentGfxQuality == GfxQuality.LOW){
					dialogTitle = "Alert!";
					dialogText = "Enhancing the graphics may decrease performance.\n Do you want to continue?";
					isShowDialogWindow = true;
				}else{
					GameData.CurrentGfxQuality = GfxQuality.LOW;
					QualitySettings.SetQualityLevel(0);
				}
			}
			// settingsButton is shared by the later buttons and by the next pass. Restoring white
			// keeps the grey from spreading past the graphics button.
			settingsButton.normal.textColor = new Color (1f, 1f, 1f);
			settingsButton.active.textColor = settingsButton.normal.textColor;
			settingsButton.hover.textColor = settingsButton.normal.textColor;
			
			
			GUI.Label(new Rect(Gh.getX(260), Gh.getY(200 + animYOffset), Gh.getX(0), Gh.getY(0)), "METRIC", label);
			// Any metricType other than 0 shows MILE, and clicking it sets 0.
			if(GUI.Button(new Rect(Gh.getX(190), Gh.getY(220 + animYOffset), Gh.getX(150), Gh.getY(40)), GameData.metricType==0?"METER":"MILE", settingsButton)){
			if(GameData.metricType==0){
					GameData.metricType = 1;
				}else{
					GameData.metricType = 0;
				}
			}
			
			GUI.Label(new Rect(Gh.getX(100), Gh.getY(300 + animYOffset), Gh.getX(0), Gh.getY(0)), "GOOGLE PLUS", label);
			if(GUI.Button(new Rect(Gh.getX(25), Gh.getY(320 + animYOffset), Gh.getX(150), Gh.getY(40)), GameData.isSocialEnabled?"SIGN OUT":"SIGN IN", googleBtn)){
				// Signing out clears the flag, saves and logs out. Signing in only calls Login,
				// and the flag is not set here.
				if(GameData.isSocialEnabled){
					GameData.isSocialEnabled = false;
					GameData.SaveGameData();
					GooglePlusHelper.Logout();
				}else{
					GooglePlusHelper.Login();
				}
			}
			
			
			GUI.Label(new Rect(Gh.getX(260), Gh.getY(300 + animYOffset), Gh.getX(0), Gh.getY(0)), "FACEBOOK", label);
			if(GUI.Button(new Rect(Gh.getX(190), Gh.getY(320 + animYOffset), Gh.getX(150), Gh.getY(40)), GameData.isFacebookEnabled?"SIGN OUT":"SIGN IN", facebookBtn)){
				// Facebook sign-out just clears the flag and saves. Sign-in calls Init on the
				// helper instance.
				if(GameData.isFacebookEnabled){
					GameData.isFacebookEnabled = false;
					GameData.SaveGameData();
				}else{
					FacebookHelper.getInstance().Init();
				}
			}
			
			
			label.fontSize = (int)Gh.getX(20);
			label.fontStyle = FontStyle.Italic;
			label.alignment = TextAnchor.UpperLeft;
			GUI.Label(new Rect(Gh.getX(15), Gh.getY(370 + animYOffset), Gh.getX(0), Gh.getY(0)), "*We will never post anything on your wall without your permission.", label);
			
			label.fontSize = (int)Gh.getX(25);
			label.fontStyle = FontStyle.BoldAndItalic;
			label.alignment = TextAnchor.UpperLeft;
	
			// The skin applies to the sliders below. The other controls here name their styles
			// explicitly.
			GUI.skin = SliderSkin;
			
			// The fill width is 160 × MusicLevel, e.g. 0.5 gives 80. It is drawn before the slider
			// so the thumb sits on top, and it uses the value from before this pass's drag.
			GUI.DrawTexture(new Rect(Gh.getX(527), Gh.getY(123 + animYOffset), Gh.getX(160*GameData.MusicLevel), Gh.getY(35)), sliderBgTexture);
			GameData.MusicLevel = GUI.HorizontalSlider(new Rect(Gh.getX(505), Gh.getY(120 + animYOffset), Gh.getX(200), Gh.getY(60)), GameData.MusicLevel, 0.0f, 1.0f);
			
			GUI.DrawTexture(new Rect(Gh.getX(527), Gh.getY(223 + animYOffset), Gh.getX(160*GameData.SoundLevel), Gh.getY(35)), sliderBgTexture);
			GameData.SoundLevel = GUI.HorizontalSlider(new Rect(Gh.getX(505), Gh.getY(220 + animYOffset), Gh.getX(200), Gh.getY(60)), GameData.SoundLevel, 0.0f, 1.0f);
			
			if(GUI.Button(new Rect(Gh.getX(300), Gh.getY(410 + animYOffset), Gh.getX(175), Gh.getY(50)), "Finish", button)){
				GameData.SaveGameData();
				GameStates.CURRENT_GAME_STATE = GameStates.PREV_GAME_STATE;
			}
		}

	}
	
	/// <summary>
	/// isShow is not used. Both stored scores are reported with no completion callback.
	/// </summary>
	private void onFirstLoginCallback(bool isShow){
		Social.ReportScore(GameData.Score1, "YOUR_FIRST_LOCATION_LEADERBOARD_ID", null);
		Social.ReportScore(GameData.Score2, "YOUR_SECOND_LOCATION_LEADERBOARD_ID", null);
	}
	
	/// <summary>
	/// Draws inside the window, so the rects are relative to dialogWindowRect's corner.
	/// </summary>
	private void doGfxDialogWindow(int windowID) {
		GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f), Gh.getX(410f), Gh.getY(300f)), windowBg);
		
		label.alignment = TextAnchor.MiddleCenter;
		label.fontSize = (int)Gh.getX(50);	
		label.fontStyle = FontStyle.Bold;
		GUI.Label(new Rect(Gh.getX(150), Gh.getY(50), Gh.getX(100), Gh.getY(50)), dialogTitle, label);
		
		label.fontSize = (int)Gh.getX(30);	
		label.fontStyle = FontStyle.Normal;
		GUI.Label(new Rect(Gh.getX(150), Gh.getY(110), Gh.getX(100), Gh.getY(50)), dialogText, label);
		
		// The button font size is saved and restored, so the Finish button keeps its size 30 after
		// the dialog closes.
		int tempSize = button.fontSize;
		button.fontSize = (int)Gh.getX(20f);
		// Continue closes the dialog and applies HIGH with quality level 1. Cancel only closes it,
		// leaving quality at LOW.
		if(GUI.Button(new Rect(Gh.getX(40), Gh.getY(220), Gh.getX(150), Gh.getY(40)), "Continue", button)){
			isShowDialogWindow = false;
			GameData.CurrentGfxQuality = GfxQuality.HIGH;
			QualitySettings.SetQualityLevel(1);
		}
		if(GUI.Button(new Rect(Gh.getX(220), Gh.getY(220), Gh.getX(150), Gh.getY(40)), "Cancel", button)){
			isShowDialogWindow = false;
		}
		button.fontSize = tempSize;
	}
}
