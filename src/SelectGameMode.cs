/*
 * Menu state whose lifecycle overrides and tap handler are all empty, so it draws nothing.
 */
using UnityEngine;

public class SelectGameMode : BaseMenuControl {
	
	public override void StartMenu () {
			
	}
	
	public override void EnableMenu () {
		
	}
	
	public override void DisableMenu () {
		
	}
	
	public override void UpdateMenu () {

	}

	private void TapSelect()
	{
	}
	
	public override void GuiMenu () {
	}
}
