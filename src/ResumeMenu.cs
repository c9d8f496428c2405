/*
 * Shows a resume countdown while gameplay is frozen, pausing any recording on enable and restoring
 * normal time scale on disable.
 */
using UnityEngine;

public class ResumeMenu : BaseMenuControl {

	public EasyFontTextMesh countText;
	public GUIStyle label;
	public Texture titleTexture;
	private int countDownVal = 0;
	private float countDownDelay = 0;

	public override void StartMenu(){

	}

	public override void EnableMenu(){

		if (Everyplay.IsRecording()) {
			Everyplay.PauseRecording ();
		}
		
		countDownDelay = 0;
		countDownVal = 3;
		
	}

	public override void DisableMenu(){
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Time stays frozen throughout. The value drops every 0.5 s of menuDeltaTime: 3, 2, 1, 0, then
	/// -1, which returns to play after about 2 s.
	/// </summary>
	public override void UpdateMenu(){

		Time.timeScale = 0f;
		countText.Text = "" + countDownVal;
		countDownDelay += menuDeltaTime;
		if(countDownDelay >= 0.5f){
			countDownDelay = 0;
			countDownVal--;

		}

		if(countDownVal < 0){
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PLAY;
		}

	}

	public override void GuiMenu(){
		
		GUI.DrawTexture(new Rect(Gh.getX(0),Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)),titleTexture);
		label.fontSize = (int)Gh.getX(50);
		GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(00), Gh.getY(00)), "RESUMING", label);
	}
}
