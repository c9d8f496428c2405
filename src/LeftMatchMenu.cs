/*
 * Shown when a multiplayer match is aborted: enabling it empties the object pools, then after 2
 * seconds returns to car selection through the garage loading scene.
 */
using UnityEngine;

public class LeftMatchMenu : BaseMenuControl
{
	public EasyFontTextMesh title;
	

	public override void StartMenu()
	{
		
	}

	public override void EnableMenu()
	{
		ObjectPooling.ClearAll();
		Invoke("exitMatch", 2f);
	}

	public override void DisableMenu()
	{

	}

	public override void UpdateMenu()
	{
		title.Text = "MULTIPLAYER MATCH ABORTED";
	}

	public void exitMatch()
	{
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_SELECTCAR;
		Application.LoadLevel("GarageSceneLoading");
	}

	public override void GuiMenu()
	{
		
	}


}
