/*
 * Runs the race camera and much of the scene around it. Awake picks the vehicle shader by graphics
 * quality, and Start resets shared static flags and applies the skybox, fog colour and sunlight
 * for the selected location. LateUpdate spawns the player car (plus an opponent copy in
 * multiplayer) once the game leaves the main menu, clears cars and tagged objects while at the
 * menu, then places the camera by game state and camera type. Update drives music, rain, thunder
 * and sun glare, and FixedUpdate advances traffic AI a few vehicles per step. Public static flags
 * such as isVibrate, crashPoint, isMotionBlur and isRivalDeath are read here every frame.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	private Transform trans;

	public Material vehicleMat;
	public GameObject[]	playerCarPrefab;
	public GameObject backCamPrefab;
	
	GameObject playerCar;
	GameObject otherPlayerCar;
	public GameObject avatarInfoPrefab;
	public GameObject healthBarPrefab;
		
	GameObject backCam;
	
	/// <summary>
	/// The camera's world z, published as a static on every Update.
	/// </summary>
	[HideInInspector]
	public static float currentZPos;
	
	/// <summary>
	/// While true, LateUpdate shakes the camera sideways for one sine burst and then clears the
	/// flag.
	/// </summary>
	public static bool isVibrate=false;
	public static bool isMotionBlur=false;
	
	public static int musicCount=0;
	public static bool isInside=false;
	
	PlayerCarControl playerCarControl;
	
	#region Crash Camera
	/// <summary>
	/// Anchor for the game-over view, which sits 3 units to one side of it and 1.25 units up.
	/// </summary>
	public static Vector3 crashPoint = Vector3.zero;
	/// <summary>
	/// Shake phase, which grows by 20 per second and resets above 4.5, so a burst lasts about 0.225
	/// s (about 14 frames at 60 fps).
	/// </summary>
	float vibrateVal = 0f;
	MotionBlur motionBlur;
	#endregion
	
	#region Level Settings
	
	public ParticleSystem rainPs;
	public Light sunLight;
	public Light sunLightRoad;
	public Color sunLightColor1;
	public Color sunLightColor2;
	public Color sunLightRoadColor1;
	public Color sunLightRoadColor2;
	public GameObject camSunEffect;
	public GameObject sunEffect;
	
	#endregion
	
	Vignetting vig;
	
	void Awake()
	{
		// vehicleMat is a shared material asset, so swapping its shader changes every renderer
		// that uses it.
		if(GameData.CurrentGfxQuality == GfxQuality.HIGH) {
			vehicleMat.shader = Shader.Find("Custom/FoggyReflectDiffuse");
		} else {
			vehicleMat.shader = Shader.Find("Custom/VehicleShader");		
		}
	}
	
	// Use this for initialization
	void Start () 
	{	
		// Static fields keep their values across scene loads, so the flags shared with other
		// classes are reset here.
		PoliceControl.policeCount=0;
		trans = transform;
		// The camera stays parked 10 units up until LateUpdate has a car to follow.
		trans.position = Vector3.up*10;
		isInside=false;
		musicFirstPlay=true;
		motionBlur = GetComponent<MotionBlur>();
		isMotionBlur=false;
		isNeedToKillPolice=false;
		
		// Locations 0, 1 and 3 are sunny and share fog and sun settings, differing only in skybox.
		// Location 2 is overcast, with darker fog, a dim sun and no sun effects; its rain is
		// switched on by controlStorm. Any other value leaves the scene as authored.
		switch(GameData.SELECTED_LOCATION) {
		case 0:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR",0.72941f);
			Shader.SetGlobalFloat("CustomFogColorG",0.823529f);
			Shader.SetGlobalFloat("CustomFogColorB",0.917647f);
			
			rainPs.enableEmission = false;
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			
			if(GameData.CurrentGfxQuality == GfxQuality.LOW) {
				camSunEffect.SetActive(false);
			} else {
				camSunEffect.SetActive(true);
			}
			sunEffect.SetActive(true);
			break;
		case 1:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny2 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR",0.72941f);
			Shader.SetGlobalFloat("CustomFogColorG",0.823529f);
			Shader.SetGlobalFloat("CustomFogColorB",0.917647f);
			
			rainPs.enableEmission = false;
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			if(GameData.CurrentGfxQuality == GfxQuality.LOW) {
				camSunEffect.SetActive(false);
			} else {
				camSunEffect.SetActive(true);
			}
			sunEffect.SetActive(true);
			break;
		case 2:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Overcast1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR",0.30588f);
			Shader.SetGlobalFloat("CustomFogColorG",0.384313f);
			Shader.SetGlobalFloat("CustomFogColorB",0.443137f);
			sunLight.intensity = 0.3f;
			sunLight.color = sunLightColor2;
			
			camSunEffect.SetActive(false);
			sunEffect.SetActive(false);
			break;
		case 3:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR",0.72941f);
			Shader.SetGlobalFloat("CustomFogColorG",0.823529f);
			Shader.SetGlobalFloat("CustomFogColorB",0.917647f);
			
			rainPs.enableEmission = false;
			
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			if(GameData.CurrentGfxQuality == GfxQuality.LOW) {
				camSunEffect.SetActive(false);
			} else {
				camSunEffect.SetActive(true);
			}
			sunEffect.SetActive(true);
			break;
		}
	}
	
	bool musicFirstPlay = true;
	Vector3 recordedPlayerPos = Vector3.zero;
	Vector3 recordedPlayerEuler = Vector3.zero;
	
	// Update is called once per frame
	void LateUpdate () 
	{		
		if(GameStates.CURRENT_GAME_STATE != GameStates.GAME_STATE_MAINMENU) {
			// Cars spawn lazily here on the first frame outside the main menu, and again whenever
			// playerCar has been destroyed.
			if(!playerCar) {
				if(GameData.CurrentGameType == GameType.SINGLE) {
					// Single player uses the selected car prefab and turns off its multiplayer
					// control component.
					playerCar = (GameObject)Instantiate(playerCarPrefab[GameData.CURRENT_CAR_INDEX],Vector3.zero,Quaternion.identity);
					playerCarControl = playerCar.GetComponent<PlayerCarControl>();
					playerCar.GetComponent<PlayerCarMpControl>().enabled = false;
				} else {
					#region Multiplayer
					Vector3 playerPos = Vector3.zero;
					Vector3 opponentPos = Vector3.zero;
					
					// The room creator sits at x = -2 and the joiner at x = +2, with the opponent
					// mirrored. The racer's car starts 15 units further forward. Creator as
					// racer: self (-2,0,15), opponent (2,0,0).
					if(MultiPlayerHelper.isRoomCreator) {
						playerPos = Vector3.left*2;
					} else {
						playerPos = Vector3.left*(-2);
					}
					opponentPos = playerPos*(-1);
					
					if(GameData.CurrentPlayerType == PlayerType.RACER) {
						playerPos += Vector3.forward*15;
					} else {
						opponentPos += Vector3.forward*15;
					}
					
					playerCar = (GameObject)Instantiate(playerCarPrefab[GameData.CURRENT_CAR_INDEX],playerPos,Quaternion.identity);
					playerCarControl = playerCar.GetComponent<PlayerCarControl>();
					playerCar.GetComponent<PlayerCarMpControl>().enabled = false;
					
					// The opponent uses the same prefab as the player's own car, with local
					// driving disabled, and gets an avatar label 1.6 units above it.
					otherPlayerCar = (GameObject)Instantiate(playerCarPrefab[GameData.CURRENT_CAR_INDEX],opponentPos,Quaternion.identity);
					otherPlayerCar.GetComponent<PlayerCarControl>().isDisabled = true;
					otherPlayerCar.GetComponent<PlayerCarControl>().enabled = false;
					GameObject avatarInfo = (GameObject)Instantiate(avatarInfoPrefab,Vector3.zero,Quaternion.identity);
					avatarInfo.transform.parent = otherPlayerCar.transform;
					avatarInfo.transform.localPosition = Vector3.up * 1.6f;
					#endregion
				}
				
				// The health bar sits at the collider's rear-left corner, 1 unit up. For a box of
				// size (2, h, 4) that is local (-1, 1, -2). The cast assumes the car's collider is
				// a BoxCollider.
				if(GameData.CurrentPlayerType == PlayerType.RACER || GameData.CurrentGameType == GameType.SINGLE) {
					GameObject healthBar = (GameObject)Instantiate(healthBarPrefab,Vector3.zero,Quaternion.identity);
					healthBar.transform.parent = playerCar.transform;
					BoxCollider bc = (BoxCollider)playerCar.collider;
					healthBar.transform.localPosition = new Vector3(-bc.size.x/2, 1, -bc.size.z/2);
				}
							
				// The back camera starts 4 units behind and 1 unit above the car. It is parented
				// so it follows, and turned 180 degrees in yaw and roll.
				backCam = (GameObject)Instantiate(backCamPrefab,playerCar.transform.position+Vector3.back*4+Vector3.up*1,Quaternion.identity);
				backCam.transform.parent = playerCar.transform;
				backCam.transform.rotation = Quaternion.Euler(0,180,180);
			}	
		} else {
			
			// This runs on every menu frame, so anything tagged police, rival or misc is removed
			// as soon as it appears.
			if(playerCar) {
				Destroy(playerCar);
			}
			
			if(otherPlayerCar) {
				Destroy(otherPlayerCar);
			}
			
			GameObject []labelPolices = GameObject.FindGameObjectsWithTag("police");
			foreach(GameObject obj in labelPolices) {
				Destroy(obj);
			}
			
			GameObject []labelRivals = GameObject.FindGameObjectsWithTag("rival");
			foreach(GameObject obj in labelRivals) {
				Destroy(obj);
			}
			
			GameObject []labelMisc = GameObject.FindGameObjectsWithTag("misc");
			foreach(GameObject obj in labelMisc) {
				Destroy(obj);
			}
		}
		
		
		// After game over the back camera is gone. It is only created again together with a new
		// player car.
		if((GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_GAMEOVER) && backCam) {
			Destroy(backCam);
		}

		float vibratePosX=0;
		// The offset is sin(phase) × 0.15, so it never exceeds 0.15 units. It is applied only in
		// the PLAY state.
		if(isVibrate==true) {
			vibrateVal+=20*Time.deltaTime;
			vibratePosX = Mathf.Sin(vibrateVal)*0.15f;
			if(vibrateVal > 4.5f) {
				vibrateVal=0;
				isVibrate=false;
			}
		}
				
		if(playerCar) {
			float yAngle = playerCar.transform.eulerAngles.y;
			float currentAngle = trans.eulerAngles.y;
			
			// LerpAngle wraps, so a yaw going from 350 to 10 passes through 0 rather than sweeping
			// back through 180.
			currentAngle = Mathf.LerpAngle(currentAngle,yAngle,5*Time.deltaTime);
			Quaternion rotation =  Quaternion.Euler(0,currentAngle,0);
			
			// DeltaAngle maps the car's pitch into -180..180, so 350 becomes -10. Camera type 1
			// raises height and distance by 0.1 per degree of it.
			float newAngle = Mathf.DeltaAngle(0,playerCar.transform.localEulerAngles.x);
			
			if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
				
				// Camera types 0 and 1 are chase views. Any other value gives a view from just
				// above the car.
				if(GameData.CAMERA_TYPE < 2) {
					float targetZoomCoef = 0;
					
					// The zoom target is -1 while braking, 0.5 while isVerticalMove is set, and
					// -0.25 otherwise. With type 0 and braking, height settles at 4 - 1 = 3 and
					// distance at 6 - 1 = 5.
					if(PlayerCarControl.isBreak)
						targetZoomCoef = -1.0f;
					else if(playerCarControl.isVerticalMove)
						targetZoomCoef = 0.5f;
					else
						targetZoomCoef = -0.25f;
					
					zoomCoef = Mathf.Lerp(zoomCoef,targetZoomCoef,3*Time.deltaTime);					
					
					if(GameData.CAMERA_TYPE == 0) {
						// For differences under 180, LerpAngle gives the same result as Lerp, so
						// it works here as plain smoothing of distances.
						yFactor = Mathf.LerpAngle(yFactor,4+zoomCoef,3*Time.deltaTime);
						zFactor = Mathf.LerpAngle(zFactor,6+zoomCoef,3*Time.deltaTime);
					} else {
						yFactor = Mathf.LerpAngle(yFactor,2+Mathf.Abs(newAngle)*0.1f,3*Time.deltaTime);
						zFactor = Mathf.LerpAngle(zFactor,5+zoomCoef+Mathf.Abs(newAngle)*0.1f,3*Time.deltaTime);
					}
					// The camera is offset back along its own smoothed yaw rather than the car's,
					// which gives the lagging swing through turns. It then aims 2 units above the
					// car.
					trans.position = playerCar.transform.position+Vector3.up*yFactor;
					trans.position -= (rotation*Vector3.forward)*zFactor;
					
					
					trans.LookAt(playerCar.transform.position+Vector3.up*2);
					
				} else {
					// Pitch eases toward the car's pitch, yaw copies the car exactly and roll is
					// zeroed. The camera then steps 0.4 units forward along its own axis.
					yFactor = Mathf.LerpAngle(yFactor,1.4f,3*Time.deltaTime);
					trans.position = playerCar.transform.position+Vector3.up*yFactor;
					trans.localEulerAngles = new Vector3(Mathf.LerpAngle(trans.localEulerAngles.x,playerCar.transform.localEulerAngles.x,3*Time.deltaTime),
								playerCar.transform.localEulerAngles.y,0);
					trans.Translate(0,0,0.4f,Space.Self);
				}
				
				if(vibratePosX != 0) {
					trans.position += Vector3.right * vibratePosX;
				}
			} else if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_GAMEOVER) {
				
				if(GameData.CurrentGfxQuality == GfxQuality.LOW) {
					isMotionBlur=false;
				}
				motionBlur.enabled = isMotionBlur;
				
				// The crash view is 3 units right of crashPoint if the car was on the left side,
				// otherwise 3 units left, and 1.25 up, looking at the car.
				trans.position = crashPoint+(PlayerCarControl.IsInLeftSide?Vector3.right:Vector3.left)*3+Vector3.up*1.25f;
				trans.LookAt(playerCar.transform.position);
			}
		}
		
		// The slowdown sets fixedDeltaTime to 0.02 × 0.25 = 0.005, which keeps about 50 physics
		// steps per real second. The timer uses scaled deltaTime, so 0.25 game seconds last about
		// one real second.
		if(isRivalDeath) {
			Time.timeScale = 0.25f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale; 
			
			rivalDeathAnimTimeCount+=Time.deltaTime;
			
			if(rivalDeathAnimTimeCount > 0.25f) {
				rivalDeathAnimTimeCount = 0;
				isRivalDeath = false;
				Time.timeScale = 1;
				Time.fixedDeltaTime = 0.02f;	
			}
		}		
	}
	
	[HideInInspector]
	public static bool isNeedToKillPolice = false;
	
	[HideInInspector]
	public static bool isRivalDeath = false;
	
	[HideInInspector]
	public static Vector3 rivalPosition = Vector3.zero;
		
	float rivalDeathAnimTimeCount = 0;
	
	/// <summary>
	/// Smoothed camera height and back distance, both starting at 2.
	/// </summary>
	float yFactor=2f;
	float zFactor = 2f;
		
	bool startPoliceAlive=false;
	float policeAliveTimeCount=0f;
	
	
	float zoomCoef=0;
	
	void Update() 
	{
		currentZPos = trans.position.z;		
		
		controlStorm();
		controlRoadSun();
		
		// A clip is loaded only when nothing is playing, so after a track ends the track numbered
		// by musicCount starts again. Music stops outside PLAY or when music is disabled.
		if(GameData.IsMusic) {
			if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)  {
				if(!audio.isPlaying) {
					audio.volume = 0.5f*GameData.MusicLevel;
					audio.clip = (AudioClip)Resources.Load("sounds/ingamemusic"+musicCount);
					audio.Play();
				}
			} else {
				if(audio.isPlaying) {
					audio.Stop();
				}
			}
		} else {
			if(audio.isPlaying) {
				audio.Stop();
			}
		}
		
		if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_GAMEOVER_MENU)  {
			audio.volume = 0.5f*GameData.MusicLevel;
		}
	}
	
	/// <summary>
	/// Cursor into the object pool, kept between FixedUpdate calls.
	/// </summary>
	int vehicleUpdateInx=0;
	bool isThunder=false;
	bool isShort=false;
	float thunderVal=0;
	
	void FixedUpdate() 
	{
		if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY ||
			GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_GAMEOVER) {
			UpdateVehicleAI();
		}
	}
	
	/// <summary>
	/// Round-robin from the cursor: runs AI on at most two active vehicles that have a control
	/// script, skipping null or inactive entries without counting them. With ten active vehicles,
	/// calls handle 0–1, then 2–3, and so on. vcScriptList is read at the same index as objList.
	/// </summary>
	void UpdateVehicleAI()
	{
		bool isBreak = false;
		int updatedCount = 0;
		
		// If the pool is missing or has shrunk to the cursor or below, the cursor restarts at 0.
		if(ObjectPooling.objList!=null&&ObjectPooling.objList.Count>vehicleUpdateInx) {
			while(isBreak==false) {
				if(ObjectPooling.objList[vehicleUpdateInx]!=null) {
					if(ObjectPooling.objList[vehicleUpdateInx].activeSelf) {	
						VehicleControl vcScript = ObjectPooling.vcScriptList[vehicleUpdateInx];
						if(vcScript) {
							vcScript.VehicleUpdateAI();
							updatedCount++;
							if(updatedCount>=2) {
								isBreak=true;
							}
						}
					}
				}
				
				vehicleUpdateInx++;
								
				// Reaching the end wraps the cursor and ends this call, even if fewer than two
				// vehicles were updated.
				if(ObjectPooling.objList.Count<=vehicleUpdateInx) {
					vehicleUpdateInx = 0;
					isBreak=true;
				}
			}
		} else {
			vehicleUpdateInx = 0;
		}
		
	}
	
	void controlStorm()
	{
		// Rain is off while isInside is set. Between flashes the wait threshold is redrawn each
		// frame from 10–20 s. isShort flips after every flash, so every other gap is only 0.05 s,
		// giving paired flashes at intensity 2 for about 0.05 s before falling back to 0.25.
		if(GameData.SELECTED_LOCATION == 2) {
			if(isInside) {
				rainPs.enableEmission=false;
			} else {
				rainPs.enableEmission=true;
			}
						
			if(!isThunder) {
				thunderVal+=Time.deltaTime;
				float d = UnityEngine.Random.Range(10f,20f);
				if(isShort)
					d = 0.05f;
				if(thunderVal>d) {
					thunderVal=0;
					isThunder=true;

					sunLight.intensity = 2;
				}
			} else {
				thunderVal+=Time.deltaTime;
				if(thunderVal>0.05f) {
					isThunder=false;
					thunderVal=0;
					isShort=!isShort;
					
					sunLight.intensity = 0.25f;
				}
			}
		}
	}
	
	void controlRoadSun()
	{
		// Sunny 1 and Sunny 2
		if(GameData.SELECTED_LOCATION != 2) {
			float selectCoef = 0;
			if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
				Quaternion quaternion = Quaternion.Euler(Vector3.up*sunLightRoad.transform.localEulerAngles.y);
				Quaternion camQuaternion = Quaternion.Euler(Vector3.up*trans.localEulerAngles.y);
				var angle = Mathf.Abs(Quaternion.Dot(quaternion,camQuaternion));
				var angleLimit = 1.0f/0.35f;
				selectCoef = Mathf.Max(0f,(1-angle-0.65f)*angleLimit)*0.5f;
			} else {
				selectCoef = 0;
			}
			sunLightRoad.color = Color.Lerp(sunLightRoadColor1,sunLightRoadColor2,selectCoef*0.5f);
			sunLightRoad.intensity = Mathf.Lerp(0.5f,1.15f,selectCoef);
			sunLight.intensity = Mathf.Lerp(0.75f,1f,selectCoef);
			
			if(!isInside) {
				camSunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,selectCoef*0.35f));
				sunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,selectCoef*0.35f));
			} else {
				camSunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,0));
				sunEffect.renderer.material.SetColor("_TintColor",new Color(1f,1f,1f,0));
			}
		}
	}
}
