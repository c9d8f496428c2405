/*
 * Runs the pre-race handshake and countdown of a two-player match, refreshing both participants'
 * display names every update. After more than ten update calls, once a nonzero otherDelay is
 * known, it sends this player's race state once and records Network.time. It then waits for the
 * other player to report the race state, may hold for twice otherDelay, and steps a countdown
 * every half second before switching the game to the play state. The leave button switches to the
 * left-multiplayer state instead.
 */
using UnityEngine;
using GooglePlayGames;

public class MultiStartMenu : BaseMenuControl
{
	public Texture titleTexture;
	public GUIStyle label;
	public GUIStyle button;
	
	public EasyFontTextMesh currentNameText;
	public EasyFontTextMesh opponentNameText;
	public EasyFontTextMesh vsText;
	public EasyFontTextMesh descText;
	
	private int countDownVal = 3;
	
	private int state;
	private float countDownDelay;
	private int startCount;
	private bool isStarted;
	private double startRaceTime;
	private float waitCount;
	private float waitTime;
	public override void StartMenu ()
	{
		state = 0;
		countDownVal = 3;
		countDownDelay = 0;
		startCount = 0;
		startRaceTime = 0;
		waitCount = 0;
		isStarted = false;
	}

	/// <summary>
	/// Besides resetting the counters, this sets the state value that UpdateMenu later sends to the
	/// other player; startRaceTime is reset only by StartMenu.
	/// </summary>
	public override void EnableMenu ()
	{		
		state = 0;
		countDownVal = 3;
		countDownDelay = 0;
		startCount = 0;
		waitCount = 0;
		isStarted = false;
		
		MultiPlayerHelper.MP_YOUR_CURRENT_STATE = MultiPlayerHelper.MP_STATE_RACE;
		
		button.fontSize = (int)Gh.getX(25);
	}
	
	public override void DisableMenu ()
	{
	}

	public override void UpdateMenu ()
	{
		vsText.Text = "VS";
		
		if(MultiPlayerHelper.currentParticipant != null)
		{
			currentNameText.Text = MultiPlayerHelper.currentParticipant.displayName;
		}
		
		if(MultiPlayerHelper.opponentParticipant != null)
		{
			opponentNameText.Text = MultiPlayerHelper.opponentParticipant.displayName;
		}
		
		if(!isStarted)
		{
			// The post-increment runs on every call, so the test first passes on the eleventh
			// call, when startCount is 10, and only if otherDelay is already nonzero.
			if(startCount++ >= 10 && MultiPlayerHelper.otherDelay != 0)
			{
				isStarted = true;
				MultiPlayerHelper.sendRealTimeMessageSTATE(MultiPlayerHelper.MP_YOUR_CURRENT_STATE);
				startRaceTime = Network.time;
			}
		}
		else
		{
			switch(state)
			{
				case 0:
						descText.Text = "Waitting For Other Player";
						if(MultiPlayerHelper.MP_OTHER_CURRENT_STATE == MultiPlayerHelper.MP_STATE_RACE)
						{
							state = 1;
							
							// A positive difference means the other player's last state change
							// came before this player's start, so the countdown holds for twice
							// otherDelay, for example 0.4 seconds when otherDelay is 0.2.
							double lastStateDelay = startRaceTime - MultiPlayerHelper.otherLastStateTime;
							if(lastStateDelay > 0)
							{
								waitTime = (float)(MultiPlayerHelper.otherDelay * 2);
							}
							else
							{
								waitTime = 0;
							}
						}
					break;
				case 1:
						if(countDownVal > 0)
						{
							descText.Text = countDownVal.ToString();
						}
						else
						{
							descText.Text = "GO!!!";
						}
						
						waitCount += menuDeltaTime;
						
						// The countdown starts only after waitTime; from then on "3", "2" and "1"
						// each show for half a second, then "GO!!!" at 0.
						if(waitCount >= waitTime)
						{
							countDownDelay += menuDeltaTime;
							if(countDownDelay >= 0.5f)
							{
								countDownDelay = 0;
								countDownVal--;
							}
							
							// This takes about another half second after "GO!!!" appears, once
							// countDownVal drops to -1.
							if(countDownVal < 0)
							{
								MultiPlayerHelper.MultiTimeCount = GameData.MAX_MULTI_TIMECOUNT;
								GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PLAY;
							}
						}
					break;
			}
		}
	}

	public override void GuiMenu ()
	{
		GUI.DrawTexture (new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture);
		label.fontSize = (int)Gh.getX(50);
		GUI.Label (new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "MULTIPLAYER", label);
		
		if(GUI.Button(new Rect(Gh.getX(300),Gh.getY(420 + animYOffset),Gh.getX(175),Gh.getY(50)),"Leave The Match",button))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_LEFT_MULTIPLAYER;
		}
	}
}
