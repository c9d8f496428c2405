/*
 * Numbers the game's screens and phases as integer constants and keeps the active one in a static
 * field, which GarageCameraControl and GarageGameLogics read every frame to pick the camera pose
 * and the menu to show.
 */
using UnityEngine;

public class GameStates : MonoBehaviour
{
    public const int GAME_STATE_MAINMENU = 0;
    public const int GAME_STATE_SELECTCAR = 1;
    public const int GAME_STATE_SELECT_CARWHEEL = 2;
    public const int GAME_STATE_SELECT_CARCOLOR = 3;
    public const int GAME_STATE_UPGRADES = 4;
    public const int GAME_STATE_GAMEMODE = 5;
    public const int GAME_STATE_READTOPLAY = 6;
    public const int GAME_STATE_PLAY = 7;
    public const int GAME_STATE_RESUME = 8;
    public const int GAME_STATE_GAMEOVER = 9;
    public const int GAME_STATE_SETTINGS = 10;
    public const int GAME_STATE_SELECT_PLACE = 11;
    public const int GAME_STATE_GAMEOVER_MENU = 12;
    public const int GAME_STATE_PAUSE_MENU = 13;
    public const int GAME_STATE_LEFT_MULTIPLAYER = 14;

    public static int PREV_GAME_STATE;
    /// <summary>
    /// Static, so every scene and component shares one value; it starts on the main menu.
    /// </summary>
    public static int CURRENT_GAME_STATE = GAME_STATE_MAINMENU;


}
