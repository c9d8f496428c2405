using UnityEngine;

/// <summary>
/// Script of the scene that takes the player back to the garage: it opens the garage at
/// GameData.TARGET_GAMESTATE, as GameSceneLoading does for the game.
/// </summary>
public class GarageSceneLoading : MonoBehaviour
{
	public Transform proccessIcon;

	private void Start()
	{
		GameStates.CURRENT_GAME_STATE = GameData.TARGET_GAMESTATE;
		Application.LoadLevel("GarageScene");
	}

	private void Update()
	{
		this.proccessIcon.Rotate(0f, 100f, 0f, Space.Self);
	}
}
