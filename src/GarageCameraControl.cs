/*
 * Keeps one instance of the selected car on the garage stand and glides the camera between preset
 * poses for the menu screens. Each frame it respawns the car when none exists or when its index
 * differs from GameData.CURRENT_CAR_INDEX. It then maps GameStates.CURRENT_GAME_STATE to a pose
 * index and eases the camera's position and aim toward that pose.
 */
using UnityEngine;

public class GarageCameraControl : MonoBehaviour {
    public Transform[] targetPositions;
    public Transform[] targetRotations;
    public static int PLAYERCAR_LENGTH=0;
    public float travelSpeed = 3.0f;
    public float lookSpeed = 3.0f;
    public Transform carCreationPoint;
    public Transform carStand;
    public GameObject[] playerCars;
    public GameObject currentPlayerCar;
    private PlayerCarGuiControl playerCarGuiControl;

    // Use this for initialization
    void Start () {
        // Saved data is loaded here, before the first Update reads CURRENT_CAR_INDEX.
        GameData.LoadGameData();
       PLAYERCAR_LENGTH=playerCars.Length;
	}
	
	// Update is called once per frame
    void Update()
    {
       
        

        // The existence check comes first, so carIndex is only read once a car exists.
        if (!currentPlayerCar||playerCarGuiControl.carIndex!=GameData.CURRENT_CAR_INDEX) {

            if (currentPlayerCar)
            {
                playerCarGuiControl = null;
                DestroyObject(currentPlayerCar);
            }
            currentPlayerCar = (GameObject)Instantiate(playerCars[GameData.CURRENT_CAR_INDEX], carCreationPoint.position, Quaternion.identity);
            playerCarGuiControl = currentPlayerCar.GetComponent<PlayerCarGuiControl>();
            // The stand is set to a reference angle before parenting, so the car attaches in that
            // frame. It is then turned 180 degrees about Y, carrying the car with it.
            carStand.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
           
            currentPlayerCar.transform.parent = carStand.transform;
            carStand.eulerAngles = new Vector3(-90.0f, 180.0f, 0.0f);
        }
        // States with no case, such as play or settings, fall back to pose 0. Index 6 is used, so
        // both arrays need at least seven entries.
        int targetIndex = 0;
        switch (GameStates.CURRENT_GAME_STATE)
        {
            case GameStates.GAME_STATE_MAINMENU:
                targetIndex = 0;
                break;
            case GameStates.GAME_STATE_SELECTCAR:
                targetIndex = 1;
                break;
            case GameStates.GAME_STATE_SELECT_CARCOLOR:
                targetIndex = 2;
                break;
            case GameStates.GAME_STATE_SELECT_CARWHEEL:
                targetIndex = 3;
                break;
            case GameStates.GAME_STATE_GAMEMODE:
                targetIndex = 4;
                break;
            case GameStates.GAME_STATE_UPGRADES:
                targetIndex=5;
                break;
            case GameStates.GAME_STATE_SELECT_PLACE:
                targetIndex = 6;
                break;
        }

        Vector3 targetPos = targetPositions[targetIndex].position;
        // targetRotations supplies a point to look at rather than a rotation, and the camera
        // slerps toward facing it.
        Vector3 targetRot = targetRotations[targetIndex].position;
        transform.position = Vector3.Lerp(transform.position, targetPos, travelSpeed * Time.deltaTime);
        Quaternion newRotation = Quaternion.LookRotation(targetRot - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, lookSpeed * Time.deltaTime);
	}
}
