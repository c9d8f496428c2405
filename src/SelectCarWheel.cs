/*
 * Wheel screen where the player picks one of five wheel sets for the displayed car, then goes back
 * to car selection. StartMenu finds the car stand once, and UpdateMenu turns it toward 270 degrees
 * so the side view faces the camera path. EnableMenu fetches the player's PlayerCarGuiControl,
 * which GuiMenu reads for wheelIndex and calls SetWheel on. The Finish button and the Android back
 * key both set GAME_STATE_SELECTCAR.
 */
using UnityEngine;

public class SelectCarWheel : BaseMenuControl {
	public Texture titleTexture, creditTexture;
	public GUIStyle label, button;
	public GUIStyle wheel1Btn, wheel2Btn, wheel3Btn, wheel4Btn, wheel5Btn;
	
	private Transform carStand;
	private PlayerCarGuiControl playerCarGuiControl;
		
	public override void StartMenu() {	
		carStand = GameObject.FindGameObjectWithTag("carStand").transform;
	}
	
	public override void EnableMenu() {
		
		button.fontSize = (int)Gh.getX(30);	
		// This is refreshed on each enable, and GuiMenu needs it set before its first pass.
		playerCarGuiControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>();
	}
	
	public override void DisableMenu() {	
	}

	public override void UpdateMenu() {
		// Eases Y toward 270. Coming from the color screen's 180, the first frame at 60 fps moves
		// about 12 degrees (90 × 0.13).
		carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, Mathf.LerpAngle(carStand.localEulerAngles.y, 270f, 8f*Time.deltaTime), carStand.localEulerAngles.z);
		
		if(Application.platform == RuntimePlatform.Android){	// On Android, go back steps
			if(Input.GetKeyDown(KeyCode.Escape)){
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
			}
		}
	}
	
	public override void GuiMenu() {
			
		GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + animYOffset), Gh.getX(300),Gh.getY(60)), titleTexture);
		
		label.fontSize = (int)Gh.getX(50);	
		GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + animYOffset), Gh.getX(0f), Gh.getY(0f)), "SELECT WHEEL", label);	
		label.fontSize = (int)Gh.getX(25);
		// The credit count is right-aligned so it grows leftward from x 745, away from the icon at
		// 755. Alignment is then restored for the shared style.
		label.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(Gh.getX(745f), Gh.getY(20f + animYOffset), Gh.getX(0f), Gh.getY(0f)), GameData.GetCredit().ToString(), label);
		label.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(Gh.getX(755), Gh.getY(10 + animYOffset), Gh.getX(26), Gh.getY(26)), creditTexture);
		
		// The toggle state is wheelIndex == n, so exactly the matching button shows on. The
		// selected toggle keeps returning true and repeats its SetWheel call each pass.
		if(GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(60f + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex==0, string.Empty, wheel1Btn)){
			playerCarGuiControl.SetWheel(0);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(134f + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex==1, string.Empty, wheel2Btn)){
			playerCarGuiControl.SetWheel(1);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(208f + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex==2, string.Empty, wheel3Btn)){
			playerCarGuiControl.SetWheel(2);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(282f + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex==3, string.Empty, wheel4Btn)){
			playerCarGuiControl.SetWheel(3);
		}
		if(GUI.Toggle(new Rect(Gh.getX(700f), Gh.getY(356f + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex==4, string.Empty, wheel5Btn)){
			playerCarGuiControl.SetWheel(4);
		}
		
			
		if(GUI.Button(new Rect(Gh.getX(300), Gh.getY(410 + animYOffset), Gh.getX(175), Gh.getY(50)), "Finish", button)){
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		}
	}
}
