/*
 * Shows the multiplayer result screen. EnableMenu decides the outcome from the player's role and
 * the remaining match time, and stores it in InGameStatics.isYouWinMulti. It then tells the
 * opponent the game is over and, for the room creator, draws new random selections and sends them.
 * UpdateMenu fills the labels from the stored outcome every frame.
 */
using System;
using UnityEngine;

public class GameOverTempMenu : BaseMenuControl
{

	public EasyFontTextMesh currentScoreTitle;
	public EasyFontTextMesh currentScore;
	public EasyFontTextMesh opponentScoreTitle;
	public EasyFontTextMesh opponentScore;
	public EasyFontTextMesh title;
	
	
	public override void StartMenu()
	{
		
	}

	public override void EnableMenu()
	{

		switch (GameData.CurrentPlayerType)
		{
		// A racer wins by lasting until the time count reaches zero or below, and a cop wins only
		// if time was still left. Any other player type leaves the previous outcome unchanged.
		case PlayerType.RACER:
			if (MultiPlayerHelper.MultiTimeCount <= 0)
			{
				InGameStatics.isYouWinMulti = true;
			}
			else
			{
				InGameStatics.isYouWinMulti = false;
			}
			break;
		case PlayerType.POLICE:
			if (MultiPlayerHelper.MultiTimeCount <= 0)
			{
				InGameStatics.isYouWinMulti = false;
			}
			else
			{
				InGameStatics.isYouWinMulti = true;
			}
			break;
		}

		// The opponent's state goes back to game over either way, but a message is sent only when
		// it was racing.
		if (MultiPlayerHelper.MP_OTHER_CURRENT_STATE == MultiPlayerHelper.MP_STATE_RACE)
		{
			MultiPlayerHelper.sendRealTimeMessageSTATE(MultiPlayerHelper.MP_STATE_GAMEOVER);
		}

		MultiPlayerHelper.MP_OTHER_CURRENT_STATE = MultiPlayerHelper.MP_STATE_GAMEOVER;
		
		title.FontColorTop = Color.white;
		title.FontColorBottom = InGameStatics.isYouWinMulti ? Color.yellow : Color.red;
	
		if (MultiPlayerHelper.isGameInMultiPlayer && MultiPlayerHelper.isRoomCreator)
		{
			// Random.Range with int arguments excludes the upper bound, so these give 0 to 3, 0 to
			// 9 and 0 to 4.
			MultiPlayerHelper.selectedStartLine = UnityEngine.Random.Range(0, 4);
			MultiPlayerHelper.selectedVehicleIndex = UnityEngine.Random.Range(0, 10);
			MultiPlayerHelper.selectedPattern = UnityEngine.Random.Range(0, 5);
			MultiPlayerHelper.sendRealTimeMessageSELECTIONS(GameData.CURRENT_CAR_INDEX,GameData.SELECTED_LOCATION);
		}
	}
	public override void DisableMenu()
	{
		
	}

	public override void UpdateMenu()
	{
		currentScoreTitle.Text = "You";
		if (MultiPlayerHelper.opponentParticipant != null)
		{
			opponentScoreTitle.Text = MultiPlayerHelper.opponentParticipant.displayName;
		}
		currentScore.Text = GameData.CurrentPlayerType == PlayerType.RACER ? "(RACER)" : "(COP)";
		opponentScore.Text = GameData.CurrentPlayerType == PlayerType.RACER ? "(COP)" : "(RACER)";
		title.Text = InGameStatics.isYouWinMulti ? "YOU WIN" : "YOU LOST";
		
	}

	public override void GuiMenu()
	{
		
	}


}
