/*
 * Color screen where the player picks one of five body colors for the displayed car, then goes
 * back to car selection. StartMenu finds the car stand once, and UpdateMenu turns it each frame.
 * EnableMenu fetches the player's PlayerCarGuiControl, which GuiMenu reads for the current color
 * and calls to change it. The Finish button and the Android back key both return to
 * GAME_STATE_SELECTCAR.
 */
using UnityEngine;

public class SelectCarColor : BaseMenuControl {
	public Texture titleTexture, creditTexture;
	public GUIStyle label, button;
	public GUIStyle redBtn, blueBtn, greenBtn, grayBtn, darkBtn;
	
	private Transform carStand;
	private PlayerCarGuiControl playerCarGuiControl;
		
	public override void StartMenu() {	
		carStand = GameObject.FindGameObjectWithTag("carStand").transform;
	}
	
	public override void EnableMenu() {

		button.fontSize = (int)Gh.getX(30);	
			
		// This is fetched on every enable, not once. GuiMenu dereferences it on each pass, so it
		// needs this call to have run first.
		playerCarGuiControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>();
	}
	
	public override void DisableMenu() {	
	}

	public override void UpdateMenu() {
		// Only the Y angle eases toward 180 degrees. At 60 fps the factor is about 0.13, so from 0
		// the first frame turns about 24 degrees. LerpAngle takes the shorter way round 360.
		carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, Mathf.LerpAngle(carStand.localEulerAngles.y, 180f, 8f*Time.deltaTime), carStand.localEulerAngles.z);
		
		if(Application.platform == RuntimePlatform.Android){	// On Android, go back steps
			if(Input.GetKeyDown(KeyCode.Escape)){
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
			}
		}
	}
	
	public override void GuiMenu() {
		
		GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + animYOffset), Gh.getX(300),Gh.getY(60)), titleTexture);
		
		label.fontSize = (int)Gh.getX(50);	
		GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + animYOffset), Gh.getX(0f), Gh.getY(0f)), "SELECT COLOR", label);	
		label.fontSize = (int)Gh.getX(25);
		// label is shared between passes. The right alignment used for the credit count is reset
		// to UpperLeft just after, so the title stays left-aligned on the next pass.
		label.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(Gh.getX(745f), Gh.getY(20f + animYOffset), Gh.getX(0f), Gh.getY(0f)), GameData.GetCredit().ToString(), label);
		label.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(Gh.getX(755), Gh.getY(10 + animYOffset), Gh.getX(26), Gh.getY(26)), creditTexture);	
		
		// Each toggle is on when its index equals bodyColorIndex, so only one shows selected.
		// Clicking the selected one returns false and leaves the color unchanged. While selected,
		// a toggle returns true, so SetBodyColor is re-issued on every GUI pass.
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(60f + animYOffset), Gh.getX(64f), Gh.getY(64f)), playerCarGuiControl.playerCarDef.bodyColorIndex==0, string.Empty, redBtn)){
			playerCarGuiControl.SetBodyColor(0);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(134f + animYOffset), Gh.getX(64f), Gh.getY(64f)), playerCarGuiControl.playerCarDef.bodyColorIndex==1, string.Empty, greenBtn)){
			playerCarGuiControl.SetBodyColor(1);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(204f + animYOffset), Gh.getX(64f), Gh.getY(64f)), playerCarGuiControl.playerCarDef.bodyColorIndex==2, string.Empty, blueBtn)){
			playerCarGuiControl.SetBodyColor(2);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(278f + animYOffset), Gh.getX(64f), Gh.getY(64f)), playerCarGuiControl.playerCarDef.bodyColorIndex==3, string.Empty, darkBtn)){
			playerCarGuiControl.SetBodyColor(3);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(352f + animYOffset), Gh.getX(64f), Gh.getY(64f)), playerCarGuiControl.playerCarDef.bodyColorIndex==4, string.Empty, grayBtn)){
			playerCarGuiControl.SetBodyColor(4);
		}
			
			
		if(GUI.Button(new Rect(Gh.getX(300), Gh.getY(410 + animYOffset), Gh.getX(175), Gh.getY(50)), "Finish", button)){
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		}
	}
}
