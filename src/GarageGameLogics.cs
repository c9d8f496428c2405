/*
 * Each frame, matches the garage music to the sound settings and switches on the menu panel for
 * the current game state.
 */
using UnityEngine;

public class GarageGameLogics : MonoBehaviour {
	/// <summary>
	/// Panels to show, one for each case in the switch below.
	/// </summary>
	public GameObject mainMenu;
    public GameObject selectCar;
    public GameObject selectWheel;
	public GameObject selectColor;
	public GameObject upgrades;
	public GameObject selectGameMode;
    public GameObject selectPlace;
    public GameObject settingsMenu;

	// Update is called once per frame
	void Update () {

        //control the music
        if (GameData.IsMusic)
        {

            // Restarts the clip whenever it is not playing, and the volume follows
            // GameData.MusicLevel every frame.
            if (!audio.isPlaying)
            {
                audio.Play();
            }

            audio.volume = GameData.MusicLevel;
        }
        else {

            if(audio.isPlaying){
            audio.Stop();
            }
        }
        
		// Panels are only ever turned on here. States without a case, such as play, change
		// nothing, and SetActive is skipped when the panel is already active.
		switch(GameStates.CURRENT_GAME_STATE){
		case GameStates.GAME_STATE_MAINMENU:
				if(!mainMenu.activeSelf){
					mainMenu.SetActive(true);
				}

			break;
		case GameStates.GAME_STATE_SELECTCAR:
			if(!selectCar.activeSelf){
				selectCar.SetActive(true);
			}
			break;
        case GameStates.GAME_STATE_SELECT_CARWHEEL:
            if(!selectWheel.activeSelf){
                selectWheel.SetActive(true);
            }
            break;
		case GameStates.GAME_STATE_SELECT_CARCOLOR:
			if(!selectColor.activeSelf){
				selectColor.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_UPGRADES:
			if(!upgrades.activeSelf){
				upgrades.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_GAMEMODE:
			if(!selectGameMode.activeSelf){
				selectGameMode.SetActive(true);
					}
			break;
            case GameStates.GAME_STATE_SELECT_PLACE:
			if(!selectPlace.activeSelf){
				selectPlace.SetActive(true);
					}
			break;
        case GameStates.GAME_STATE_SETTINGS:
			if(!settingsMenu.activeSelf){
				settingsMenu.SetActive(true);
					}
			break;
		}
	}
}
