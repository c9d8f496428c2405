/*
 * Drives the player's car in a Unity scene. It turns keyboard, swipe, tilt or touch input into
 * steering and rear-wheel torque, and animates body lean, wheels, stop lights, smoke, water spray,
 * skid marks and sounds. Awake builds the car data, audio sources and material instances. Start,
 * which runs after it, derives top speed, torque, steering rates and gear bands, then starts the
 * FMOD engine event through a coroutine. Update runs the per-frame visuals, statistics, engine rpm
 * and rollover checks, while FixedUpdate runs extra down force, input and wheel torque.
 * setSteeringAngle yaws the car directly and straightens it against the side barrier, then calls
 * positionCorrection, which may reset the car after a crash; public static fields expose speed,
 * steering and brake state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayerCarControl : MonoBehaviour
{
	/// <summary>
	/// Passed to the PlayerCarDef constructor and the body texture loaders; initFmod picks the
	/// engine from GameData.CURRENT_CAR_INDEX instead.
	/// </summary>
	public int carIndex;
	public PlayerCarDef playerCarDef;
	/// <summary>
	/// When true, the collision and trigger handlers do nothing.
	/// </summary>
	public bool isDisabled;

	public GameObject flyingScoreTextPrefab;
	public GameObject skidMarkLeft;
	public GameObject skidMarkRight;
	/// <summary>
	/// Optional; engineControl shows it while speed is in the top quarter of the current gear band.
	/// </summary>
	public GameObject nitro;

	public Material bodyColorMat;
	public Material wheelMat;
	/// <summary>
	/// If this is assigned, Awake finds the back light material and Update drives its _Intensity;
	/// if it is left empty, the two Light components are switched instead.
	/// </summary>
	public Material stopLightMat;
	public Material stopLightMat2;

	public GameObject sparkEffectPrefab;
	public GameObject carExplosionEffectPrefab;
	public GameObject smallExplosionEffectPrefab;
	/// <summary>
	/// At most one spark instance is tracked; generateSparkEffect creates it only when none exists,
	/// and OnCollisionExit destroys it after a short delay.
	/// </summary>
	private GameObject sparkEffect;

	public Transform carBody;
	public Transform shadow;
	public Transform frWheel;
	/// <summary>
	/// The wheel meshes spin from two colliders only: the right meshes use the front-right collider
	/// rpm and the left meshes use the front-left one.
	/// </summary>
	public Transform flWeel;
	public Transform rrWheel;
	public Transform rlWheel;

	public WheelCollider frWheelCollider;
	public WheelCollider flWheelCollider;
	public WheelCollider rrWheelCollider;
	public WheelCollider rlWheelCollider;

	public Light leftStopLight;
	public Light rightStopLight;
	public ParticleSystem LF_smoke;
	public ParticleSystem RF_smoke;
	public ParticleSystem RL_smoke;
	public ParticleSystem RR_smoke;
	public ParticleSystem FL_water;
	public ParticleSystem FR_water;
	public ParticleSystem RL_water;
	public ParticleSystem RR_water;

	/// <summary>
	/// Recomputed in Start from the car data; currentMotorTorque eases toward it while accelerating
	/// and back toward zero otherwise.
	/// </summary>
	public float motorTorque = 10f;
	public float breakTorque = 60f;
	private float currentMotorTorque = 10f;

	/// <summary>
	/// The steering limit runs from this value at standstill down to minSteeringAngle at speed 300
	/// and above; limitAngle holds the current limit.
	/// </summary>
	public float maxSteeringAngle = 10f;
	public float minSteeringAngle = 0.25f;
	private float limitAngle;
	/// <summary>
	/// Absolute steering divided by limitAngle, so it lies in 0..1; waterControl uses it to tilt
	/// the spray.
	/// </summary>
	private float steeringAngleFactor;
	/// <summary>
	/// Low-pass weight for tilt input: each sample contributes 10%, and the previous filtered value
	/// keeps 90%.
	/// </summary>
	private float kFilteringFactor = 0.1f;
	private bool isResetMaxAcce = true;

	/// <summary>
	/// cBodyTargetZRot follows the steering angle; Update eases the body roll toward three times it
	/// and clamps the result to ±8 degrees.
	/// </summary>
	private float cBodyZRot;
	private float cBodyTargetZRot;

	/// <summary>
	/// Latched true once K is held during play. After that, keyboard keys drive the car and
	/// touchInputControl is no longer called.
	/// </summary>
	private bool isKeyboard = false;
	
	private Transform trans;
	/// <summary>
	/// Throttle flag: true means the rear wheels are driven. It is set by the keyboard or touch
	/// input and read by torque, smoke, water, engine rpm and body pitch.
	/// </summary>
	public bool isVerticalMove;

	/// <summary>
	/// Overwritten in Start. It is the speed cap for driving torque, the divisor for speedFactor
	/// and the base for the gear bands.
	/// </summary>
	static public float maxVerticalSpeed = 50.0f;
	static public float steeringAngle = 0f;
	/// <summary>
	/// World z, written each frame in Update.
	/// </summary>
	static public float currentZPos;
	static public bool isBreak = false;
	/// <summary>
	/// Rounded speed from the left-rear collider's rpm. It goes negative when that wheel turns
	/// backward.
	/// </summary>
	static public float currentSpeed = 0f;

	/// <summary>
	/// Tilt value after low-pass filtering, published each time tilt input is read.
	/// </summary>
	static public float currentXAcce;
	private float targetXAngle;
	private float currentXAngle;

	private float targetYPos;
	private float currentYPos;
	private float speedFactor;
	private float initCarBodyY;
	/// <summary>
	/// newAcce is the filtered tilt value. Every 0.05 s of fixed time, diffAcce is set to how much
	/// it changed since the previous sample, kept in oldAcce.
	/// </summary>
	private float newAcce;
	private float maxAcce;
	private float oldAcce;
	private float acceTimeCount = 0;
	private float diffAcce;
	private float currentXAcceUnfiltered;

	static public bool IsInWrongWay = false; 
	static public bool IsInLeftSide = false;
	/// <summary>
	/// Set elsewhere to report a defeated rival; Update consumes it, resets it to false and shows
	/// the defeat score once.
	/// </summary>
	static public bool isRivalDeath = false;
	/// <summary>
	/// Both come from the rightward raycast in setSteeringAngle; positionCorrection uses these last
	/// stored values to re-align and shift the car.
	/// </summary>
	private Vector3 currentNormalOfSideBarrier = Vector3.zero;
	private float currentLeftBarrierDistance;

	/* Audio */
	public AudioClip crashClip;
	public AudioClip motorClip;
	public AudioClip brakeClip;
	public AudioClip comboClip;
	public AudioClip smallCrashClip;
	public AudioClip sparkClip;
	public AudioClip sirenClip;

	private AudioSource crashSound;
	private AudioSource motorSound;
	private AudioSource brakeSound;
	private AudioSource comboSound;
	private AudioSource smallCrashSound;
	private AudioSource sparkSound;
	private AudioSource sirenSound;

	/* Position Correction */
	private bool isNeedPosCorrection;
	/// <summary>
	/// Counts fixed time since a collision or rollover armed the correction; it is reset to zero
	/// each time the correction is armed again.
	/// </summary>
	private float positionCorrectionTimeCount;

	/// <summary>
	/// needfixPosForTouch is set while steering keys or touch zones are held. On release it becomes
	/// fixPosForTouch, which lets setSteeringAngle straighten the car until it lies within 1 degree
	/// of the barrier.
	/// </summary>
	private bool fixPosForTouch;
	private bool needfixPosForTouch;

	/// <summary>
	/// Each is a GameData base rate times maneuver plus maneuver upgrade, computed in Start.
	/// </summary>
	private float steeringTouchSpeed;
	private float steeringAcceSpeed;
	private float steeringSwipeSpeed;

	/* Police Helper */
	private bool FL_ground = false;
	/// <summary>
	/// Filled by checkGroundHit each play frame. The matching *_groundY holds the last distance
	/// measured to the road below an airborne wheel, and it keeps its old value if the ray misses.
	/// </summary>
	private bool FR_ground = false;
	private bool RL_ground = false;
	private bool RR_ground = false;
	private float FL_groundY = 0f;
	private float FR_groundY = 0f;
	private float RL_groundY = 0f;
	private float RR_groundY = 0f;

	/* Police */
	public GameObject policeLamp;

	/* Damage Control */
	public float damageCount = 0;
	/// <summary>
	/// Reaching this total through police or traffic hits ends the game; see OnCollisionEnter for
	/// how each hit is scored.
	/// </summary>
	public float maxDamageCount = 2;

	/// <summary>
	/// Bitmask with only the road layer bit set, so the ground rays in checkGroundHit ignore every
	/// other layer.
	/// </summary>
	private int layerMask_Road;

	/* Engine Sounds */
	private string MustangShelbyEngine = "{94fc2a6b-258e-4174-8367-e1da43659cec}";
	/// <summary>
	/// FMOD event identifiers; initFmod passes one of them to GetEvent according to the car index.
	/// </summary>
	private string MercedesSLSEngine = "{ee273f86-f9e1-4612-9971-a9736d26a9d2}";
	private string DodgeChallengerEngine = "{5326f19a-75bc-409c-a10f-ae4d27ccc0ea}";
	private string BMWM3Engine = "{f0dd18ea-3c7b-4265-848b-57e2b6c91e1f}";
	private string BugattiVeyronEngine = "{8a7ab244-0a3e-4777-b14e-13dcac128d22}";
	private string Camaro1970Engine = "{226b0cd9-4c7b-41a4-8b87-c2dd944c2643}";
	private string Camaro2014Engine = "{a949b17c-69d8-4500-bb91-bcc56f1ab985}";
	private string Ferrari458Engine = "{65b61390-9092-4902-9226-fba3a2610c01}";
	private string LamborghiniVenenoEngine = "{2782c65e-6075-4e81-98cc-a14a38d3b40c}";
	private string carWind = "{e8acc648-d137-4909-a4a2-b817c6fe14e4}";

	/*Realistic Engine*/
	FMOD.Studio.EventInstance engine;
	/// <summary>
	/// Parameter handles fetched by name in initFmod. engineRPM is written every frame by
	/// engineControl, and also by Update outside play.
	/// </summary>
	FMOD.Studio.ParameterInstance engineRPM;
	FMOD.Studio.ParameterInstance reverbParam;
	FMOD.Studio.ParameterInstance volumeParam;
	FMOD.RESULT result;
	
	/// <summary>
	/// Idle and redline rpm of the selected engine, copied from the static table in initFmod; both
	/// stay 0 for a car index the switch does not list.
	/// </summary>
	float currentMaxRpm = 0;
	float currentMinRpm = 0;
	float currentVelocityMagnitude;
	float engineRpmIncrementer = 1500f;

	/// <summary>
	/// Idle and redline rpm per engine, grouped in pairs. initFmod copies one pair into
	/// currentMinRpm and currentMaxRpm.
	/// </summary>
	public static float dodgeIdleRpm = 800f;
	public static float dodgeReadlineRpm = 7200f;
	public static float bmwm3IdleRpm = 2000f;
	public static float bmwm3ReadlineRpm = 8000f;
	public static float bugattiIdleVeyronRpm = 920f;
	public static float bugattiVeyronReadlineRpm = 6500f;
	public static float camaro1970IdleRpm = 1356f;
	public static float camaro1970ReadlineRpm = 7000f;
	public static float camaro2014IdleRpm = 1000f;
	public static float camaro2014ReadlineRpm = 7000f;
	public static float ferrariItaliaIdleRpm = 900f;
	public static float ferrariItaliaReadlineRpm = 9000f;
	public static float lamborginiVenenoIdleRpm = 1350f;
	public static float lamborginiVenenoReadlineRpm = 8500f;
	public static float mercAmgIdleRpm = 684f;
	public static float mercAmgReadlineRpm = 7200f;
	public static float mustangShelbyIdleRpm = 1200f;
	public static float mustangShelbyReadlineRpm = 6500f;

	/// <summary>
	/// Despite the name these are speed thresholds marking the upper edge of each gear band. Start
	/// overwrites the initial values; for example, maxVerticalSpeed 200 gives 40, 80, 120, 160 and
	/// 220.
	/// </summary>
	private float [] gearRatio = new float[5] {42f, 110f, 150f, 190f, 260f};
	public float idleSoundPitch = 0.65f;
	private float targetRpm;
	/// <summary>
	/// Furthest z reached so far; FixedUpdate uses it to limit how far the car may reverse.
	/// </summary>
	private float lastForwardPosZ;
	private int isForgetForPreventVel = 0;

	/// <summary>
	/// Swipe steering measures the horizontal drag from swipeStartPos, taken when the touch began,
	/// to the latest touch position.
	/// </summary>
	private Vector2 swipeStartPos = Vector2.zero;
	private Vector2 swipeMovedPos = Vector2.zero;

	/* Multiplayer */
	public float soundPitchCoef = 1f;
	/// <summary>
	/// Copy of the car's world position, refreshed at the start of each Update.
	/// </summary>
	static public Vector3 currentPos = Vector3.zero;
	/// <summary>
	/// Fixed time since the last multiplayer position message; a message goes out whenever it
	/// reaches 0.1 s.
	/// </summary>
	private float sendDelay;

	/// <summary>
	/// Runs before Start. It builds the car data that Start's speed and steering values depend on,
	/// then prepares the audio sources and material instances.
	/// </summary>
	void Awake ()
	{
		playerCarDef = new PlayerCarDef (carIndex);

		// Each source is created with a base volume scaled by GameData.SoundLevel. Outside play,
		// Update re-applies the same factors so later level changes take effect.
		motorSound = addAudio (motorClip, true, false, 0.25f * GameData.SoundLevel);
		crashSound = addAudio (crashClip, false, false, 0.5f * GameData.SoundLevel);
		smallCrashSound = addAudio (smallCrashClip, false, false, 0.15f * GameData.SoundLevel);
		brakeSound = addAudio (brakeClip, true, false, 0.15f * GameData.SoundLevel);
		comboSound = addAudio (comboClip, false, false, 0.2f * GameData.SoundLevel);
		sparkSound = addAudio (sparkClip, false, false, 0.25f * GameData.SoundLevel);
		sirenSound = addAudio (sirenClip, true, false, 0.5f * GameData.SoundLevel);
		// Doppler level 0 keeps the siren pitch steady however fast the car moves relative to the
		// listener.
		sirenSound.dopplerLevel = 0f;

		PlayerCarDef.LoadWheelTexture (playerCarDef.wheelIndex, wheelMat, false);
		// Reading Renderer.materials gives per-renderer material instances, which is why their
		// names end in "(Instance)". bodyColorMat is replaced with this car's instance, so the
		// body texture loaded below recolours only this car.
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer> ();
		for (int i = 0; i < renderers.Length; i++)
		{
			for (int j = 0; j < renderers [i].materials.Length; j++)
			{
				// The back light material is taken from sharedMaterials, the shared asset, so the
				// intensity Update sets applies to every renderer that uses it. This lookup only
				// runs when stopLightMat is assigned.
				if (stopLightMat && renderers [i].materials [j].name.Equals ("backLightTexture (Instance)"))
				{
					stopLightMat2 = renderers [i].sharedMaterials [j];
				}

				// Matches any instance whose name contains the assigned material's name;
				// bodyColorMat must be assigned, because its name is read here.
				if (renderers [i].materials [j].name.Contains (bodyColorMat.name))
				{
					bodyColorMat = renderers [i].materials [j];
				}
			}
		}

		// Racers get the normal body texture and a hidden police lamp; any other player type gets
		// the police texture and a visible lamp.
		if (GameData.CurrentPlayerType == PlayerType.RACER)
		{
			PlayerCarDef.LoadCarBodyTexture (carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
			policeLamp.SetActive (false);
		}
		else
		{
			PlayerCarDef.LoadCarBodyPoliceTexture (carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
			policeLamp.SetActive (true);
		}

		layerMask_Road = 1 << LayerMask.NameToLayer ("road");
	}
	
	void OnDisable ()
	{
		engine.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		engine.release ();
	}

	/// <summary>
	/// Coroutine started from Start. Everything up to the final yield runs in the first step, so
	/// the engine event is playing before Start returns.
	/// </summary>
	IEnumerator initFmod ()
	{
		string engineSound = string.Empty;

		// Several indices share one engine event and rpm pair: 1 and 2, 6 and 9, 7 and 8, and 11
		// and 12. An index with no case leaves the event id empty and both rpm values at 0.
		switch (GameData.CURRENT_CAR_INDEX)
		{
			case 0: //Camaro1970
				engineSound = Camaro1970Engine;
				currentMaxRpm = PlayerCarControl.camaro1970ReadlineRpm;
				currentMinRpm = PlayerCarControl.camaro1970IdleRpm;
				break;

			case 1://BMW_M3
				engineSound = BMWM3Engine;
				currentMaxRpm = PlayerCarControl.bmwm3ReadlineRpm;
				currentMinRpm = PlayerCarControl.bmwm3IdleRpm;
				break;

			case 2://BMW_M3_Wreck
				engineSound = BMWM3Engine;
				currentMaxRpm = PlayerCarControl.bmwm3ReadlineRpm;
				currentMinRpm = PlayerCarControl.bmwm3IdleRpm;
				break;

			case 3://Challenger
				engineSound = DodgeChallengerEngine;
				currentMaxRpm = PlayerCarControl.dodgeReadlineRpm;
				currentMinRpm = PlayerCarControl.dodgeIdleRpm;
				break;
				
			case 4://Mustang_Shelby
				engineSound = MustangShelbyEngine;
				currentMaxRpm = PlayerCarControl.mustangShelbyReadlineRpm;
				currentMinRpm = PlayerCarControl.mustangShelbyIdleRpm;
				break;

			case 5://Camaro 2014
				engineSound = Camaro2014Engine;
				currentMaxRpm = PlayerCarControl.camaro2014ReadlineRpm;
				currentMinRpm = PlayerCarControl.camaro2014IdleRpm;
				break;

			case 6://Lambo_Veneno
				engineSound = LamborghiniVenenoEngine;
				currentMaxRpm = PlayerCarControl.lamborginiVenenoReadlineRpm;
				currentMinRpm = PlayerCarControl.lamborginiVenenoIdleRpm;
				break;

			case 7://Drag_Bug
				engineSound = Ferrari458Engine;
				currentMaxRpm = PlayerCarControl.ferrariItaliaReadlineRpm;
				currentMinRpm = PlayerCarControl.ferrariItaliaIdleRpm;
				break;			

			case 8://Ferrari
				engineSound = Ferrari458Engine;
				currentMaxRpm = PlayerCarControl.ferrariItaliaReadlineRpm;
				currentMinRpm = PlayerCarControl.ferrariItaliaIdleRpm;
				break;		

			case 9://Veneno_Xiii
				engineSound = LamborghiniVenenoEngine;
				currentMaxRpm = PlayerCarControl.lamborginiVenenoReadlineRpm;
				currentMinRpm = PlayerCarControl.lamborginiVenenoIdleRpm;
				break;			

			case 10://Bugatti	
				engineSound = BugattiVeyronEngine;
				currentMaxRpm = PlayerCarControl.bugattiVeyronReadlineRpm;
				currentMinRpm = PlayerCarControl.bugattiIdleVeyronRpm;
				break;	

			case 11://Merc		
				engineSound = MercedesSLSEngine;
				currentMaxRpm =PlayerCarControl.mercAmgReadlineRpm;
				currentMinRpm = PlayerCarControl.mercAmgIdleRpm;
				break;		

			case 12://Taxi
				engineSound = MercedesSLSEngine;
				currentMaxRpm =PlayerCarControl.mercAmgReadlineRpm;
				currentMinRpm = PlayerCarControl.mercAmgIdleRpm;
				break;	
		}
		
		engine = FMOD_StudioSystem.instance.GetEvent(engineSound);

		// Mutes the event when sound is off; Update and engineControl keep rewriting the volume
		// every frame afterward.
		if (GameData.IsSound)
		{
			engine.setVolume (GameData.SoundLevel);
		}
		else
		{
			engine.setVolume (0f);
		}

		// The event must expose parameters named rpm, reverb and volume, because their handles are
		// written later.
		engine.getParameter ("rpm", out engineRPM);
		engine.getParameter ("reverb", out reverbParam);
		engine.getParameter ("volume", out volumeParam);

		volumeParam.setValue (0.95f);
		
		engine.start();
		yield return null;
	}
	
	/// <summary>
	/// Unity calls this after Awake, so playerCarDef is already built when the speeds below are
	/// derived.
	/// </summary>
	void Start () 
	{
		StartCoroutine ("initFmod");
		damageCount = 0;
		isBreak = false;
		// Top speed is the base rate times speed plus the acceleration upgrade, and drive torque
		// is 20% of it. For example, a base rate of 20 and a sum of 10 give top speed 200 and
		// torque 40.
		maxVerticalSpeed = GameData.ACCE_SPEED * (playerCarDef.speed + playerCarDef.acceUpgrade);

		motorTorque = maxVerticalSpeed * 0.2f;
		breakTorque = GameData.BRAKE_SPEED * (playerCarDef.brake + playerCarDef.wheelbrakeUpgrade);

		// In multiplayer, upgrades are ignored and roles are balanced. From top speed 200 and
		// torque 40, a racer gets 190 and 42, and police get 210 and 38.
		if (GameData.CurrentGameType == GameType.MULTI)
		{
			maxVerticalSpeed = GameData.ACCE_SPEED * playerCarDef.speed;
			motorTorque = maxVerticalSpeed * 0.2f;

			switch (GameData.CurrentPlayerType)
			{
				case PlayerType.RACER:
					maxVerticalSpeed *= 0.95f;
					motorTorque *= 1.05f;
				break;

				case PlayerType.POLICE:
					maxVerticalSpeed *= 1.05f;
					motorTorque *= 0.95f;
				break;
			}

			breakTorque = GameData.BRAKE_SPEED * playerCarDef.brake;
		}

		steeringSwipeSpeed = GameData.STEERING_SWIPE_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);
		steeringTouchSpeed = GameData.STEERING_TOUCH_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);
		steeringAcceSpeed = GameData.STEERING_ACCE_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);

		// trans must be cached before setSteeringAngle below, because that call rotates and
		// raycasts through it.
		trans = transform;

		// Lowering the center of mass by 0.6 units makes the body less prone to rolling over in
		// turns.
		rigidbody.centerOfMass += new Vector3 (0f, -0.6f, 0f);
		// Baseline height; Update adds the brake lift and roll lift on top of it.
		initCarBodyY = carBody.localPosition.y;

		// Called once here so that speedFactor, limitAngle and the barrier data have values before
		// the first Update.
		setSteeringAngle ();
		skidMarkLeft.SetActive (false);
		skidMarkRight.SetActive (false);

		// Five bands at 1, 2, 3, 4 and 5.5 fifths of top speed; engineControl maps speed within a
		// band to engine rpm.
		gearRatio [0] = maxVerticalSpeed / 5f;
		gearRatio [1] = gearRatio [0] * 2;
		gearRatio [2] = gearRatio [0] * 3;
		gearRatio [3] = gearRatio [0] * 4;
		gearRatio [4] = gearRatio [0] * 5.5f;
	}

	/// <summary>
	/// Per-frame work: visuals, effects, sounds, the speed reading and statistics. During play it
	/// also checks for rollover and sets skid marks; outside play it idles the engine and handles
	/// game over.
	/// </summary>
	void Update () 
	{
		currentPos = trans.position;

		if (isRivalDeath)
		{
			isRivalDeath = false;
			showDefeated ();
		}

		// engineControl, called next, may replace this volume, and outside play the volume is set
		// once more further down.
		engine.setVolume (GameData.SoundLevel);
		engineControl ();

		// Location 2 shows water spray on high graphics quality only; every other case shows tyre
		// smoke.
		if (GameData.SELECTED_LOCATION == 2)
		{
			if (GameData.CurrentGfxQuality == GfxQuality.HIGH)
			{
				waterControl (isVerticalMove, currentSpeed);
			}
			else 
			{
				smokeControl (currentSpeed, isBreak, isVerticalMove, true);
			}
		}
		else 
		{
			smokeControl (currentSpeed, isBreak, isVerticalMove, true);
		}

		// Pitch and lift targets. Accelerating tips the body by -3·(1−speedFactor), so speedFactor
		// 0.25 gives −2.25 degrees. Braking tips it the other way by 5·speedFactor and lifts it by
		// 0.2·speedFactor; coasting returns both to 0.
		if (isVerticalMove)
		{
			targetXAngle = -3.0f * (1f - speedFactor);
			targetYPos = 0;
		}
		else 
		{
			if (isBreak)
			{
				targetXAngle = 5.0f * speedFactor;
				targetYPos = 0.20f * speedFactor;
			}
			else 
			{
				targetXAngle = 0f;
				targetYPos = 0;
			}
		}

		if(isBreak)
		{
			if (!stopLightMat)
			{
				leftStopLight.light.enabled = true;
				rightStopLight.light.enabled = true;
			}
			else 
			{
				stopLightMat2.SetFloat ("_Intensity", 3);
			}
		}
		else 
		{
			if (!stopLightMat)
			{
				leftStopLight.light.enabled = false;
				rightStopLight.light.enabled = false;
			}
			else 
			{
				stopLightMat2.SetFloat ("_Intensity", 0f);
			}
		}

		// Exponential easing at rate 8 per second; Mathf.Lerp clamps t to 1, so at 0.125 s per
		// frame or slower the value jumps straight to the target.
		currentXAngle = Mathf.Lerp (currentXAngle, targetXAngle, 8f * Time.deltaTime);
		currentYPos = Mathf.Lerp (currentYPos, targetYPos, 8f * Time.deltaTime);

		// Roll eases toward three times the steering-based target and is clamped to ±8 degrees. It
		// is cut to a quarter for camera type 2 and forced to 0 below speed 10.
		cBodyZRot = Mathf.Lerp (cBodyZRot, cBodyTargetZRot * 3f, 8f * Time.deltaTime);
		cBodyZRot = Mathf.Max (-8f, Mathf.Min (8f, cBodyZRot));

		if (GameData.CAMERA_TYPE == 2)
		{
			cBodyZRot *= 0.25f;
		}

		if (currentSpeed < 10f)
		{
			cBodyZRot = 0f;
		}

		// Rolling also lifts the body slightly: 8 degrees of roll adds 0.08 units.
		carBody.localPosition = new Vector3 (carBody.localPosition.x, 
		                                     initCarBodyY + currentYPos + Mathf.Abs(cBodyZRot * 0.01f), 
		                                     carBody.localPosition.z);

		// Roll is written first; the next assignment reads the resulting z back, so both angles
		// end up applied.
		carBody.localEulerAngles = new Vector3 (carBody.localEulerAngles.x, 
		                                        carBody.localEulerAngles.y, 
		                                        cBodyZRot);

		carBody.localEulerAngles = new Vector3 (currentXAngle, 
		                                        carBody.localEulerAngles.y, 
		                                        carBody.localEulerAngles.z);

		// Converts rpm into degrees for this frame: rpm/60 turns per second times 360 times
		// deltaTime. For example, 600 rpm at 0.02 s gives 10 × 360 × 0.02 = 72 degrees.
		float w1 = frWheelCollider.rpm / 60 *360 * Time.deltaTime;
		float w2 = flWheelCollider.rpm / 60 *360 * Time.deltaTime;

		frWheel.Rotate(w1, 0, 0, Space.Self);
		flWeel.Rotate(w2, 0, 0, Space.Self);
		rrWheel.Rotate(w1, 0, 0, Space.Self);
		rlWheel.Rotate(w2, 0, 0, Space.Self);

		// Front wheel yaw is five times the steering angle, minus the mesh's current local z, so
		// the spin applied above keeps its effect.
		frWheel.localEulerAngles = new Vector3(frWheel.localEulerAngles.x,
		                                       steeringAngle * 5 - frWheel.localEulerAngles.z,
		                                       frWheel.localEulerAngles.z);

		flWeel.localEulerAngles = new Vector3(flWeel.localEulerAngles.x,
		                                      steeringAngle * 5 - flWeel.localEulerAngles.z,
		                                      flWeel.localEulerAngles.z);

		currentZPos = transform.position.z;
	    // Wheel circumference times rpm gives metres per minute; ×60/1000 turns that into km/h,
	    // then the result is rounded. For example, radius 0.35 at 1000 rpm gives 2.199 × 1000 × 60
	    // / 1000 ≈ 132.
	    currentSpeed = Mathf.Round(rlWheelCollider.radius * 2 * Mathf.PI * rlWheelCollider.rpm * 60 / 1000);

		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			// Refreshes the ground flags that FixedUpdate and the effect methods read.
			checkGroundHit ();

			// Saved before physics runs, so OnCollisionEnter can measure how much speed a hit
			// removed.
			currentVelocityMagnitude = rigidbody.velocity.magnitude;

			// DeltaAngle maps the roll to −180..180, so anything beyond ±100 degrees counts as
			// rolled over: 200 becomes −160 and triggers, while 270 becomes −90 and does not.
			// Single play ends the game; multiplayer arms positionCorrection instead.
			if (Mathf.Abs (Mathf.DeltaAngle (0f, trans.localEulerAngles.z)) > 100f && 
			    GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
			{
				if (GameData.CurrentGameType == GameType.SINGLE)
				{
					GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;
					CameraControl.crashPoint = trans.position;
				}
				else 
				{
					isNeedPosCorrection = true;
					positionCorrectionTimeCount = 0f;
				}
			}
	
			if (InGameStatics.maxSpeed < currentSpeed)
			{
				InGameStatics.maxSpeed = currentSpeed;
			}

			// Adds speed × frame time / 1000 every frame; the high-speed total adds only while
			// speed is at or above GameData.HIGH_SPEED.
			InGameStatics.distance += currentSpeed * Time.deltaTime / 1000;

			if (currentSpeed >= GameData.HIGH_SPEED) 
			{
				InGameStatics.distanceInHighSpeed += currentSpeed * Time.deltaTime / 1000;
			}

			// Above speed 2, braking shows both skid marks. Steering past half the limit shows one
			// mark: negative steering the right one, positive the left. Otherwise there are no
			// marks, and the brake sound doubles as launch squeal while accelerating below 40.
			if (currentSpeed > 2f)
			{				
				if (isBreak)
				{
					skidMarkLeft.SetActive (true);
					skidMarkRight.SetActive (true);
					
					if (GameData.IsSound && !brakeSound.isPlaying)
					{
						brakeSound.Play ();
					}
				}
				else
				{
					if (Mathf.Abs (steeringAngle) > limitAngle * 0.5f)
					{
						if (steeringAngle < 0f)
						{
							skidMarkLeft.SetActive (false);
							skidMarkRight.SetActive (true);
							
							if (GameData.IsSound && !brakeSound.isPlaying)
							{
								brakeSound.Play ();
							}
						}
						else if (steeringAngle > 0f)
						{
							skidMarkLeft.SetActive (true);
							skidMarkRight.SetActive (false);
							
							if (GameData.IsSound && !brakeSound.isPlaying)
							{
								brakeSound.Play ();
							}
						}
					}
					else 
					{
						skidMarkLeft.SetActive (false);
						skidMarkRight.SetActive (false);
						
						if (GameData.IsSound)
						{
							if ((isVerticalMove && currentSpeed < 40f))
							{
								if (!brakeSound.isPlaying)
								{
									brakeSound.Play ();
								}
							}
							else 
							{
								if (brakeSound.isPlaying)
								{
									brakeSound.Stop ();
								}
							}
						}
					}
				}
			}
			else 
			{
				if (brakeSound.isPlaying)
				{
					brakeSound.Stop ();
				}
			}
		}
		else 
		{
			// Outside play the engine drops to 25% of the sound level at idle rpm. This runs after
			// engineControl in the same frame, so it overrides the mute engineControl applies
			// there.
			if (GameData.IsSound)
			{
				engine.setVolume(0.25f * GameData.SoundLevel);
			}
			else 
			{
				engine.setVolume(0f);
			} 

			engineRPM.setValue (currentMinRpm);

			motorSound.volume = 0.25f * GameData.SoundLevel;
			crashSound.volume = 0.5f * GameData.SoundLevel;
			smallCrashSound.volume = 0.15f * GameData.SoundLevel;
			brakeSound.volume = 0.15f * GameData.SoundLevel;
			comboSound.volume = 0.2f * GameData.SoundLevel;
			sparkSound.volume = 0.25f * GameData.SoundLevel;

			// At game over, drive is cut and the rear wheels brake at twice the normal torque so
			// the car stops.
			if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_GAMEOVER)
			{
				rlWheelCollider.motorTorque = 0f;
				rrWheelCollider.motorTorque = 0f;
				rlWheelCollider.brakeTorque = breakTorque * 2;
				rrWheelCollider.brakeTorque = breakTorque * 2;
				
				skidMarkLeft.SetActive (false);
				skidMarkRight.SetActive (false);
				
				if (GameData.IsSound)
				{
					if (brakeSound.isPlaying)
					{
						brakeSound.Stop ();
					}
				}
			}
		}
	}

	/// <summary>
	/// The parameters hide the fields of the same names; speedFactor, limitAngle and steeringAngle
	/// are still read from the fields. Lifetime is 0.5·(1−speedFactor) with a 0.1 floor, so
	/// speedFactor 0.9 gives 0.1, and the rate runs from 30 up to 80.
	/// </summary>
	public void smokeControl (float currentSpeed, bool isBreak, bool isVerticalMove, bool fromSelf)
	{
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			LF_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1f - speedFactor));
			RF_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1f - speedFactor));
			RL_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1f - speedFactor));
			RR_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1f - speedFactor));

			LF_smoke.emissionRate = 30f + 50f * speedFactor;
			RF_smoke.emissionRate = 30f + 50f * speedFactor;
			RL_smoke.emissionRate = 30f + 50f * speedFactor;
			RR_smoke.emissionRate = 30f + 50f * speedFactor;

			// Smoke appears when braking above speed 20 or launching below 40. Launching lights
			// only the rear pair, while braking lights all four.
			if ((isBreak && currentSpeed > 20) || 
			    (isVerticalMove && currentSpeed < 40))
			{
				if (isVerticalMove)
				{
					RL_smoke.enableEmission = true;
					RR_smoke.enableEmission = true;
				}

				if (isBreak)
				{
					LF_smoke.enableEmission = true;
					RF_smoke.enableEmission = true;
					RL_smoke.enableEmission = true;
					RR_smoke.enableEmission = true;
				}
			}
			else 
			{
				LF_smoke.enableEmission = false;
				RF_smoke.enableEmission = false;
				RL_smoke.enableEmission = false;
				RR_smoke.enableEmission = false;

				// With fromSelf set, steering past 65% of the limit puffs one front wheel: the
				// right one for negative steering, the left for positive.
				if (fromSelf)
				{
					if (Mathf.Abs (steeringAngle) > limitAngle * 0.65f)
					{
						if (steeringAngle < 0f)
						{
							LF_smoke.enableEmission = false;
							RF_smoke.enableEmission = true;
						}
						else 
						{
							LF_smoke.enableEmission = true;
							RF_smoke.enableEmission = false;
						}
					}
					else 
					{
						LF_smoke.enableEmission = false;
						RF_smoke.enableEmission = false;
					}
				}
			}

			// Applied last, so a wheel off the ground never emits, whatever the checks above
			// decided.
			if (!FL_ground)
			{
				LF_smoke.enableEmission = false;
			}

			if (!FR_ground)
			{
				RF_smoke.enableEmission = false;
			}

			if (!RL_ground)
			{
				RL_smoke.enableEmission = false;
			}

			if (!RR_ground)
			{
				RR_smoke.enableEmission = false;
			}
		}
		else 
		{
			LF_smoke.enableEmission = false;
			RF_smoke.enableEmission = false;
			RL_smoke.enableEmission = false;
			RR_smoke.enableEmission = false;
		}
	}

	/// <summary>
	/// Above speed 5 during play all four sprays run. Launching below 40 uses a fixed 0.5 s
	/// lifetime and 5 less gravity, so the water flies higher. Otherwise lifetime grows with speed,
	/// 0.5·speedFactor with a 0.1 floor.
	/// </summary>
	public void waterControl (bool isVerticalMove, float currentSpeed)
	{
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY && currentSpeed > 5)
		{
			FL_water.enableEmission = true;
			FR_water.enableEmission = true;
			RL_water.enableEmission = true;
			RR_water.enableEmission = true;

			float verticalFactor = 0f;

			if (isVerticalMove && currentSpeed < 40)
			{
				verticalFactor = -5f;
				FL_water.startLifetime = 0.5f;
				FR_water.startLifetime = 0.5f;
				RL_water.startLifetime = 0.5f;
				RR_water.startLifetime = 0.5f;
			}
			else 
			{
				FL_water.startLifetime = Mathf.Max (0.1f, 0.5f * speedFactor);
				FR_water.startLifetime = Mathf.Max (0.1f, 0.5f * speedFactor);
				RL_water.startLifetime = Mathf.Max (0.1f, 0.5f * speedFactor);
				RR_water.startLifetime = Mathf.Max (0.1f, 0.5f * speedFactor);
			}

			// Gravity is 10·(1−speedFactor), floored at 4. Steering then shifts it by
			// ±2·steeringAngleFactor between sides, and the rear sprays take half. For example,
			// speedFactor 0.5 with negative steering at factor 0.5 gives FL 6, FR 4, RL 3 and RR
			// 2.
			float baseGravity = Mathf.Max (4f, 10f * (1f - speedFactor));
			float fractionF = 0f;
			float fractionR = 0f;

			if (steeringAngle < 0f)
			{
				fractionF = 2.0f * steeringAngleFactor;
				fractionR = -2.0f * steeringAngleFactor;
			}
			else 
			{
				fractionR = 2.0f * steeringAngleFactor;
				fractionF = -2.0f * steeringAngleFactor;
			}
			
			FL_water.gravityModifier = baseGravity + fractionF + verticalFactor;
			FR_water.gravityModifier = baseGravity + fractionR + verticalFactor;
			RL_water.gravityModifier = (baseGravity + fractionF + verticalFactor) * 0.5f;
			RR_water.gravityModifier = (baseGravity + fractionR + verticalFactor) * 0.5f;

			if (!FL_ground)
			{
				FL_water.enableEmission = false;
			}

			if (!FR_ground)
			{
				FR_water.enableEmission = false;
			}

			if (!RL_ground)
			{
				RL_water.enableEmission = false;
			}

			if (!RR_ground)
			{
				RR_water.enableEmission = false;
			}
		}
		else 
		{
			FL_water.enableEmission = false;
			FR_water.enableEmission = false;
			RL_water.enableEmission = false;
			RR_water.enableEmission = false;
		}
	}

	/// <summary>
	/// Physics-step work. Multiplayer messaging runs first in every state; during play this step
	/// also pushes airborne wheels down, reads input and sets rear wheel torque and brakes.
	/// </summary>
	void FixedUpdate () 
	{
		doMultiplayerJobs ();

		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			// Each airborne wheel gets a downward velocity change of 10 × its last measured ground
			// gap at its own position; a 0.5 gap gives 5 units per step, pulling that corner back
			// onto the road.
			float gravityForce = 10;
			
			if (!FL_ground)
			{
				float groundY = FL_groundY;
				rigidbody.AddForceAtPosition (Vector3.down * (gravityForce * groundY), 
				                              flWheelCollider.transform.position, 
				                              ForceMode.VelocityChange);
			}
			
			if (!FR_ground)
			{
				float groundY = FR_groundY;
				rigidbody.AddForceAtPosition (Vector3.down * (gravityForce * groundY), 
				                              frWheelCollider.transform.position, 
				                              ForceMode.VelocityChange);
			}
			
			if (!RL_ground)
			{
				float groundY = RL_groundY;
				rigidbody.AddForceAtPosition (Vector3.down * (gravityForce * groundY), 
				                              rlWheelCollider.transform.position, 
				                              ForceMode.VelocityChange);
			}
			
			if (!RR_ground)
			{
				float groundY = RR_groundY;
				rigidbody.AddForceAtPosition (Vector3.down * (gravityForce * groundY), 
				                              rrWheelCollider.transform.position, 
				                              ForceMode.VelocityChange);
			}

			if (Input.GetKey (KeyCode.K))
			{
				isKeyboard = true;
			}

			if (isKeyboard)
			{
				// Held keys ease steering toward ±maxSteeringAngle. Releasing them centres the
				// steering at once and arms fixPosForTouch, so setSteeringAngle straightens the
				// car afterward.
				if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow))
				{
					steeringAngle = Mathf.Lerp (steeringAngle, -maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
					cBodyTargetZRot = steeringAngle;

					fixPosForTouch = false;
					needfixPosForTouch = true;
					setSteeringAngle ();
				}
				else if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))
				{
					steeringAngle = Mathf.Lerp (steeringAngle, maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
					cBodyTargetZRot = steeringAngle;

					fixPosForTouch = false;
					needfixPosForTouch = true;
					setSteeringAngle ();
				}
				else 
				{
					steeringAngle = 0f;
					cBodyTargetZRot = 0f;
					maxAcce = 0.15f;

					if (needfixPosForTouch)
					{
						fixPosForTouch = true;
						needfixPosForTouch = false;
					}

					setSteeringAngle ();
				}

				// W or Up accelerates. Otherwise S or Down brakes, and with neither held the car
				// coasts.
				if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow))
				{
					isKeyboard = true;
					isVerticalMove = true;
					isBreak = false;
				}
				else 
				{
					isVerticalMove = false;
					
					if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow))
					{
						isBreak = true;
					}
					else  
					{
						isBreak = false;
					}
				}
			}

			if (!isKeyboard)
			{
				touchInputControl ();
			}

			// Under top speed with throttle, torque eases toward motorTorque at 1 × dt per step,
			// which is 0.8 on the first 0.02 s step from 0 toward 40. Otherwise drive is cut and
			// the brake logic below applies.
			if (currentSpeed <= maxVerticalSpeed && isVerticalMove)
			{
				currentMotorTorque = Mathf.Lerp (currentMotorTorque, motorTorque, 1f * Time.fixedDeltaTime);

				rlWheelCollider.motorTorque = currentMotorTorque;
				rrWheelCollider.motorTorque = currentMotorTorque;
				rlWheelCollider.brakeTorque = 0f;
				rrWheelCollider.brakeTorque = 0f;
			}
			else 
			{
				currentMotorTorque = Mathf.Lerp (currentMotorTorque, 0f, 1f * Time.fixedDeltaTime);
				rlWheelCollider.motorTorque = 0f;
				rrWheelCollider.motorTorque = 0f;

				if (isBreak)
				{
					// Braking while stopped or rolling backward releases the brakes and reverses
					// at −50 torque. This continues only while speed stays above −30, the car is
					// within 30 units behind its furthest z, and z is past 30. For example, with
					// the furthest z at 100, reversing runs at 75 and stops at 70.
					if (currentSpeed > 0f)
					{
						rlWheelCollider.brakeTorque = breakTorque;
						rrWheelCollider.brakeTorque = breakTorque;
					}
					else 
					{
						rlWheelCollider.brakeTorque = 0f;
						rrWheelCollider.brakeTorque = 0f;
						
						if (currentSpeed > -30f)
						{
							if (lastForwardPosZ < trans.position.z)
							{
								lastForwardPosZ = trans.position.z;
							}

							if (lastForwardPosZ - trans.position.z < 30 && trans.position.z > 30)
							{
								rlWheelCollider.motorTorque = -50f;
								rrWheelCollider.motorTorque = -50f;
							}
							else 
							{
								rlWheelCollider.motorTorque = 0f;
								rrWheelCollider.motorTorque = 0f;
							}
						}
						else 
						{
							rlWheelCollider.motorTorque = 0f;
							rrWheelCollider.motorTorque = 0f;
						}
					}
				}
				else 
				{
					rlWheelCollider.brakeTorque = 0f;
					rrWheelCollider.brakeTorque = 0f;
				}

				// A multiplayer racer below 15 m/s in this branch is forced to drive with no
				// brake, so it cannot sit still while off the throttle.
				if (GameData.CurrentGameType == GameType.MULTI && 
				    GameData.CurrentPlayerType == PlayerType.RACER && 
				    GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
				{
					if (rigidbody.velocity.magnitude < 15)
					{
						rlWheelCollider.brakeTorque = 0f;
						rrWheelCollider.brakeTorque = 0f;
						rlWheelCollider.motorTorque = motorTorque;
						rrWheelCollider.motorTorque = motorTorque;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads touch or tilt according to GameData.CurrentSteerMode. Only touches in the lower two
	/// thirds of the screen count, since touch y is measured from the bottom. A touch in the upper
	/// third clears both touched flags, so the last touch in the list can cancel earlier ones.
	/// </summary>
	void touchInputControl ()
	{
		bool break_is_touched = false;
		bool lr_is_touched = false;

		switch (GameData.CurrentSteerMode)
		{
			// Swipe steering uses the left half of the screen. A new touch records its start point
			// and keeps the current angle. A moving or held touch sets steering to the horizontal
			// drag, passed through Gh.ScnToNormX and scaled by steeringSwipeSpeed.
			case SteerMode.SWIPE:
				foreach (Touch touch in Input.touches)
				{
					if (touch.position.y < Screen.height / 1.5f)
					{	
						float touchXPos = touch.position.x;

						if (touchXPos < Screen.width * 0.5f)
						{
							if (touch.phase == TouchPhase.Began)
							{
								swipeStartPos = touch.position;
								setSteeringAngle ();
								lr_is_touched = true;
							}
							else 
							{
								swipeMovedPos = touch.position;
								steeringAngle = Gh.ScnToNormX (swipeMovedPos.x - swipeStartPos.x) * steeringSwipeSpeed;
								setSteeringAngle ();
								lr_is_touched = true;
							}
						}

						// Pedal zones by screen width. In manual mode, 60–80% brakes and above 80%
						// accelerates; in auto mode, anything above 60% brakes, and 50–60% does
						// nothing.
						switch (GameData.CurrentAcceMode)
						{
							case AcceMode.MANUEL:
								if (touchXPos > Screen.width * 0.6f && 
								    touchXPos <= Screen.width * 0.8f)
								{
									isVerticalMove = false;
									isBreak = true;
									break_is_touched = true;
								}
								else if (touchXPos > Screen.width * 0.8)
								{
									isVerticalMove = true;
									isBreak = false;
									break_is_touched = true;
								}
								break;

							case AcceMode.AUTO:
								if (touchXPos > Screen.width * 0.6f)
								{
									isVerticalMove = false;
									isBreak = true;
									break_is_touched = true;
								}
								break;
						}
					}
					else 
					{
						lr_is_touched = false;
						break_is_touched = false;
					}
				}

				// No steering touch centres the steering immediately; unlike the touch mode below,
				// this path does not arm fixPosForTouch.
				if (!lr_is_touched)
				{
					steeringAngle = 0f;
					cBodyTargetZRot = 0f;
					maxAcce = 0.15f;
					setSteeringAngle ();
				}

				// With no pedal touch, manual mode sets the throttle flag and auto mode coasts.
				if (!break_is_touched)
				{
					if (GameData.CurrentAcceMode == AcceMode.MANUEL)
					{
						isVerticalMove = true;
						isBreak = false;
					}
					else 
					{
						isVerticalMove = false;
						isBreak = false;
					}
				}
			break;

			case SteerMode.TILT:
				// Steering follows the raw tilt times steeringAcceSpeed. The filtered value only
				// feeds currentXAcce and diffAcce: previous 0 and raw 0.5 give a filtered 0.05.
				currentXAcceUnfiltered = Input.acceleration.x;
				newAcce = currentXAcceUnfiltered * kFilteringFactor + newAcce * (1.0f - kFilteringFactor);
				currentXAcce = newAcce;

				steeringAngle = currentXAcceUnfiltered * steeringAcceSpeed;
				cBodyTargetZRot = steeringAngle;
				setSteeringAngle ();

				acceTimeCount += Time.fixedDeltaTime;

				if (acceTimeCount >= 0.05f)
				{
					acceTimeCount = 0;
					diffAcce = Mathf.Abs (oldAcce - newAcce);
					oldAcce = newAcce;
				}

				switch (GameData.CurrentAcceMode)
				{
					// Here lr_is_touched records any lower-screen touch. The right half
					// accelerates, the left half brakes, and no touch coasts.
					case AcceMode.MANUEL:
						foreach (Touch touch in Input.touches)
						{
							if (touch.position.y < Screen.height / 1.5f)
							{	
								lr_is_touched = true;

								if (touch.position.x > Screen.width / 2f)
								{
									isVerticalMove = true;
									isBreak = false;
								}
								else 
								{
									isVerticalMove = false;
									isBreak = true;
								}
							}
						}

						if (!lr_is_touched)
						{
							isVerticalMove = false;
							isBreak = false;
						}
						break;

					// In auto tilt mode, any lower touch brakes; with no touch, or when the last
					// touch is in the upper third, the car accelerates.
					case AcceMode.AUTO:
						foreach (Touch touch in Input.touches)
						{
							if (touch.position.y < Screen.height / 1.5f)
							{
								isVerticalMove = false;
								isBreak = true;
								break_is_touched = true;
							}
							else 
							{
								break_is_touched = false;
							}
						}

						if (!break_is_touched)
						{
							isVerticalMove = true;
							isBreak = false;
						}
						break;
				}
				break;

			// Touch steering: the leftmost 13% of the screen eases steering left toward −max, and
			// from 13% to 50% eases it right toward +max. The right half holds the pedal zones,
			// and releasing steering arms fixPosForTouch.
			case SteerMode.TOUCH:
				foreach (Touch touch in Input.touches)
				{
					if (touch.position.y < Screen.height / 1.5f)
					{
						float touchXPos = touch.position.x;

						if (touchXPos < Screen.width * 0.5f)
						{
							if (touchXPos >= 0f && touchXPos <= Screen.width * 0.13f)
							{
								steeringAngle = Mathf.Lerp (steeringAngle, -maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
								cBodyTargetZRot = steeringAngle;
								
								needfixPosForTouch = true;
								fixPosForTouch = false;
								setSteeringAngle ();
								lr_is_touched = true;
							}
							else if (touchXPos > Screen.width * 0.13f && touchXPos < Screen.width * 0.5f)
							{
								steeringAngle = Mathf.Lerp (steeringAngle, maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
								
								cBodyTargetZRot = steeringAngle;
								
								needfixPosForTouch = true;
								fixPosForTouch = false;
								setSteeringAngle ();
								lr_is_touched = true;
							}
						}

						switch (GameData.CurrentAcceMode)
						{
							case AcceMode.MANUEL:
								if (touchXPos > Screen.width * 0.5f && 
								    touchXPos <= Screen.width * 0.8f)
								{
									isVerticalMove = false;
									isBreak = true;
									break_is_touched = true;
								}
								else if (touchXPos > Screen.width * 0.8f)
								{
									isVerticalMove = true;
									isBreak = false;
									break_is_touched = true;
								}
								break;
							case AcceMode.AUTO:
								if (touchXPos > Screen.width * 0.5f)
								{
									isVerticalMove = false;
									isBreak = true;
									break_is_touched = true;
								}
								break;
						}
					}
					else 
					{
						lr_is_touched = false;
						break_is_touched = false;
					}
				}

				if (!lr_is_touched)
				{
					steeringAngle = 0f;
					cBodyTargetZRot = 0f;
					maxAcce = 0.15f;

					if (needfixPosForTouch)
					{
						needfixPosForTouch = false;
						fixPosForTouch = true;
					}

					setSteeringAngle ();
				}
		
				if (!break_is_touched)
				{
					if (GameData.CurrentAcceMode == AcceMode.MANUEL)
					{
						isVerticalMove = true;
						isBreak = false;
					}
					else 
					{
						isVerticalMove = false;
						isBreak = false;
					}
				}
			break;
		}
	}

	/// <summary>
	/// Sets the speed-dependent steering limit, yaws the car by the steering angle, and raycasts to
	/// the right to read the barrier. It then straightens the car or snaps it parallel to the
	/// barrier, and finally runs positionCorrection.
	/// </summary>
	void setSteeringAngle ()
	{
		speedFactor = Mathf.Min (1f, currentSpeed / maxVerticalSpeed);

		float assistStart = 300f;
		// Limit falls linearly from max to min up to speed 300. With max 10, min 0.25 and speed
		// 150, factor 0.5 gives limit 5.125.
		float factor = Mathf.Min (1f, currentSpeed / assistStart);
		limitAngle = Mathf.Lerp (maxSteeringAngle, minSteeringAngle, factor);
		steeringAngle = Mathf.Max (-limitAngle, Mathf.Min (limitAngle, steeringAngle));
		// steeringAngleFactor is taken after clamping but before the slow-speed and airborne
		// zeroing below, so it still reflects the input.
		steeringAngleFactor = Mathf.Abs (steeringAngle) / limitAngle;

 		// Below 2 m/s, or with both front wheels off the ground, the car is not steered.
 		if (rigidbody.velocity.magnitude < 2f)
		{
			steeringAngle = 0f;
		}


		if (!FL_ground && !FR_ground)
		{
			steeringAngle = 0f;
		}

		// Yaw is applied by rotating the transform, not through wheel friction. The pivot is
		// offset along world z by the rear wheel's local z, and the rate is steeringAngle × 25
		// degrees per second, so angle 5 turns 2.5 degrees per 0.02 s step.
		trans.RotateAround (trans.position + 
		                        Vector3.forward * rrWheel.localPosition.z, 
		                        Vector3.up, 
		                        steeringAngle * 25f * Time.fixedDeltaTime);

		RaycastHit hit;

		// The ray starts 10 units up, points to the car's right, has no length limit and uses
		// every layer. A hit farther than 10 units sets IsInLeftSide.
		if (Physics.Raycast (trans.position + Vector3.up * 10f, trans.TransformDirection(Vector3.right), out hit))
		{
			currentNormalOfSideBarrier = hit.normal;
			currentLeftBarrierDistance = hit.distance;

			if (hit.distance > 10f)
			{
				IsInLeftSide = true;
			}
			else 
			{
				IsInLeftSide = false;
			}

			// Angle between the hit normal and forward, minus 90; the magnitude is the heading's
			// deviation from parallel to the wall, so a parallel car gives 0.
			float angle = Vector3.Angle (hit.normal, trans.TransformDirection(Vector3.forward)) - 90;

			// Nearly perpendicular to the wall: motion is stopped, the car is snapped parallel,
			// and the white background flag is raised.
			if (Mathf.Abs (angle) > 85f)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				trans.Rotate (0, -angle, 0f, Space.Self);
				InGameMenu.showWhiteBg = true;
			}
			else 
			{
				if (GameData.CurrentSteerMode == SteerMode.TILT || 
				    GameData.CurrentSteerMode == SteerMode.SWIPE)
				{
					// Tilt and swipe straighten only while diffAcce exceeds 0.0025. The rate
					// scales with (1 − limit/max), so it is near zero at low speed. For example,
					// at speed 150 with angle 10, factor 5 and dt 0.02, the turn is 10 × 0.02 × 5
					// × 0.4875 ≈ 0.49 degrees.
					if (diffAcce > 0.0025f)
					{
						float correctionFactor = 5f;

						if (GameData.CurrentSteerMode == SteerMode.SWIPE)
						{
							correctionFactor = 10f;
						}

						trans.RotateAround (trans.position + 
						                    Vector3.forward * rrWheel.localPosition.z, 
						                    Vector3.up, 
						                    (-angle) * Time.fixedDeltaTime * correctionFactor * (1f - limitAngle / maxSteeringAngle));
					}
				}
				else if (GameData.CurrentSteerMode == SteerMode.TOUCH && fixPosForTouch)
				{
					trans.RotateAround (trans.position + 
					                    Vector3.forward * rrWheel.localPosition.z, 
					                    Vector3.up, 
					                    (-angle) * Time.fixedDeltaTime * 5 * (1f - limitAngle / maxSteeringAngle));

					// Touch straightening stops once the car is within 1 degree of parallel, and
					// stays off until the next steering release.
					if (Mathf.Abs (angle) <= 1.0f)
					{
						fixPosForTouch = false;
					}
				}
			}
		}

		positionCorrection ();
	}

	/// <summary>
	/// Runs inside every setSteeringAngle call, advancing its timer by one fixed step per call.
	/// Once armed, it waits 3 s, or 6 s while PoliceControl.policeCount is above 0. Then it resets
	/// the car, unless the car is still moving faster than 7 m/s, in which case the reset is
	/// dropped.
	/// </summary>
	void positionCorrection ()
	{
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			if (isNeedPosCorrection)
			{
				positionCorrectionTimeCount += Time.fixedDeltaTime;

				float waitFactor = 0f;

				if (PoliceControl.policeCount > 0)
				{
					waitFactor = 3f;
				}

				if (positionCorrectionTimeCount >= 3f + waitFactor)
				{
					positionCorrectionTimeCount = 0;
					isNeedPosCorrection = false;

					if (rigidbody.velocity.magnitude > 7f)
					{
						return;
					}

					GameObject[] rivalList = GameObject.FindGameObjectsWithTag ("rival");

					foreach (GameObject rival in rivalList)
					{
						if (rival.GetComponent<RivalControl> ().isDeath)
						{
							DestroyObject (rival);
						}
					}

					// 999 marks "no living police"; only police that are not dead are measured.
					GameObject[] policeList = GameObject.FindGameObjectsWithTag ("police");

					float policeDist = 999f;

					foreach (GameObject police in policeList)
					{
						if (!police.GetComponent<PoliceControl> ().isDeath)
						{
							float d = Vector3.Distance (trans.position, police.transform.position);

							if (policeDist > d)
							{
								policeDist = d;
							}
						}
					}

					// A living police car within 10 units at reset time ends the game as busted.
					if (policeDist < 10f)
					{
						CameraControl.crashPoint = trans.position;
						GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;

						GameObject flyingScore = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
						flyingScore.GetComponent<FlyingScoreText> ().scoreText = "* BUSTED *";
						flyingScore.GetComponent<FlyingScoreText> ().setCustomColor (Color.red);
						flyingScore.transform.position = Vector3.up + Vector3.forward;
					}
					else 
					{
						GameObject[] vehicleList = GameObject.FindGameObjectsWithTag ("vehicle");
						
						// Despawns every vehicle whose z is less than 50 ahead, which includes all
						// vehicles behind. Police are destroyed only between 1 unit behind and 20
						// ahead.
						foreach (GameObject vehicle in vehicleList)
						{
							float distToMe = vehicle.transform.position.z - trans.position.z;
							
							if (distToMe < 50)
							{
								ObjectPooling.Despawn (vehicle);
							}
						}
						
						foreach (GameObject police in policeList)
						{
							float distToMe = police.transform.position.z - trans.position.z;
							
							if (distToMe < 20)
							{
								if (distToMe > -1f)
								{
									DestroyObject (police);
								}
							}
						}

						rigidbody.velocity = Vector3.zero;
						rigidbody.angularVelocity = Vector3.zero;

						// Re-aligns with the last barrier normal, then shifts x by −(10 − stored
						// distance). A distance of 6 moves x by −4 and a distance of 12 moves it
						// by +2, placing the car 10 units from the hit when it faces +z.
						float angle = Vector3.Angle (currentNormalOfSideBarrier, trans.TransformDirection(Vector3.forward)) - 90;

						trans.Rotate (0, -angle, 0f, Space.Self);
						trans.position = new Vector3 (trans.position.x - (10f - currentLeftBarrierDistance), 
						                              trans.position.y, 
						                              trans.position.z);
						trans.localEulerAngles = new Vector3 (trans.localEulerAngles.x, 
						                                      trans.localEulerAngles.y,
						                                      0f);
						InGameMenu.showWhiteBg = true;
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Called on a side barrier hit. While the angle between the contact normal and forward exceeds
	/// 100 degrees, it yaws the car by the excess, so 130 degrees gives a turn of 30. It then
	/// clears spin, pitch and roll and nudges the car 0.3 sideways and 0.2 up.
	/// </summary>
	void rotationCorrection (Vector3 contactNormal, bool sideBarrierIsLeft)
	{
		float angle = Vector3.Angle (contactNormal, trans.TransformDirection (Vector3.forward));

		float sign = -1f;

		if (sideBarrierIsLeft)
		{
			sign = 1f;
		}

		while (angle > 100f)
		{
			trans.RotateAround (trans.position + 
			                    Vector3.forward * rrWheel.localPosition.z, 
			                    Vector3.up, (angle - 100f) * sign);
			angle = Vector3.Angle (contactNormal, trans.TransformDirection (Vector3.forward));
		}

		rigidbody.angularVelocity = Vector3.zero;
		trans.localEulerAngles = new Vector3 (0f, 
		                                      trans.localEulerAngles.y, 
		                                      0f);
		trans.position = new Vector3 (
				trans.position.x + 0.3f * sign, 
				trans.position.y + 0.2f, 
				trans.position.z);
	}

	/// <summary>
	/// Only hits on the car's BoxCollider count; wheel colliders are a different collider type and
	/// are ignored. Any counted hit arms positionCorrection.
	/// </summary>
	void OnCollisionEnter (Collision collision)
	{
		if (isDisabled)
			return;
		
		if (collision.contacts.Length > 0)
		{
			if (collision.contacts [0].thisCollider is BoxCollider)
			{
				// Damage equals the speed lost in the hit × min(1, 200/(speed+0.1)) × 0.2, so
				// faster cars take less per unit of speed lost. For example, a loss of 10 m/s at
				// speed 100 gives 2, which reaches the default limit of 2 in one hit; at speed 400
				// it gives about 1.
				float colData = Mathf.Max (0f, 
				                           Mathf.Abs (currentVelocityMagnitude - rigidbody.velocity.magnitude)* 
				                           Mathf.Min (1f, 200f / (currentSpeed + 0.1f)) * 0.2f);
				
				isNeedPosCorrection = true;
				positionCorrectionTimeCount = 0;
				
				// A hit with another Player adds one whole damage point, for racers only.
				if (collision.transform.tag.Equals ("Player"))
				{
					if (GameData.CurrentPlayerType == PlayerType.RACER)
					{
						damageCount++;
					}
					
					if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
					{
						if (GameData.IsSound)
						{
							crashSound.Play ();
						}

						GameObject carExplosionEffect = (GameObject)Instantiate (
								carExplosionEffectPrefab, 
								new Vector3 (collision.contacts [0].point.x, 
							                 trans.position.y + 1.0f, 
							                 collision.contacts [0].point.z), 
								Quaternion.Euler (trans.eulerAngles));
						carExplosionEffect.transform.parent = trans;
					}
				}
				else if (collision.transform.tag.Equals ("police"))
				{
					// Police hits add scaled damage; reaching maxDamageCount ends the game with a
					// busted message.
					damageCount += colData;

					if (damageCount >= maxDamageCount)
					{
						CameraControl.crashPoint = collision.contacts [0].point;
						GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;
						
						GameObject flyingScore = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
						flyingScore.GetComponent<FlyingScoreText> ().scoreText = "* BUSTED *";
						flyingScore.GetComponent<FlyingScoreText> ().setCustomColor (Color.red);
						flyingScore.transform.position = Vector3.up + Vector3.forward;
					}

					if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
					{
						if (GameData.IsSound)
						{
							crashSound.Play ();
						}

						GameObject carExplosionEffect = (GameObject)Instantiate (
								carExplosionEffectPrefab, 
								new Vector3 (collision.contacts [0].point.x, 
							                 trans.position.y + 1.0f, 
							                 collision.contacts [0].point.z), 
								Quaternion.Euler (trans.eulerAngles));
						carExplosionEffect.transform.parent = trans;
					}
				}
				else if (collision.transform.tag.Equals ("rival"))
				{
					if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
					{
						if (GameData.IsSound)
						{
							crashSound.Play ();
						}

						GameObject carExplosionEffect = (GameObject)Instantiate (
								carExplosionEffectPrefab, 
								new Vector3 (collision.contacts [0].point.x, 
							                 trans.position.y + 1.0f, 
							                 collision.contacts [0].point.z), 
								Quaternion.Euler (trans.eulerAngles));
						carExplosionEffect.transform.parent = trans;
					}
				}
				else if (collision.transform.tag.Equals ("vehicle"))
				{
					// Traffic hits shake the camera. They add damage only in single play, and
					// their effect and sound play whatever the game state.
					CameraControl.isVibrate = true;
					
					if (GameData.CurrentGameType == GameType.MULTI)
					{
					}
					else 
					{
						damageCount += colData;
						
						if (damageCount >= maxDamageCount)
						{
							CameraControl.crashPoint = collision.contacts [0].point;
							GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;
						}
					}
					
					if (GameData.IsSound)
					{
						crashSound.Play ();
					}
					
					GameObject carExplosionEffect = (GameObject)Instantiate (
							carExplosionEffectPrefab, 
							new Vector3 (collision.contacts [0].point.x, 
								             trans.position.y + 1.0f, 
								             collision.contacts [0].point.z), 
							Quaternion.Euler (trans.eulerAngles));
					carExplosionEffect.transform.parent = trans;
				}
				else 
				{	
					// Any other tag counts as scenery. Side barriers first get rotationCorrection,
					// then sparks appear at the contact point.
					if (collision.transform.tag.Equals ("rightSideBarrier") ||
					    collision.transform.tag.Equals ("leftSideBarrier"))
					{
						bool sideBarrierIsLeft = true;
						
						if (collision.transform.tag.Equals ("rightSideBarrier"))
						{
							sideBarrierIsLeft = false;
						}
						
						rotationCorrection (collision.contacts [0].normal, sideBarrierIsLeft);
					}
					
					generateSparkEffect (new Vector3 (collision.contacts [0].point.x, 
							                          trans.position.y + 0.5f, 
							                          collision.contacts [0].point.z), 
					                     Quaternion.Euler (trans.eulerAngles));
					
					if (GameData.IsSound && !sparkSound.isPlaying)
					{
						sparkSound.Play ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates a spark only when none exists. It is parented to the car and flipped 180 degrees
	/// about x.
	/// </summary>
	void generateSparkEffect (Vector3 pos, Quaternion rot)
	{
		if (!sparkEffect)
		{
			sparkEffect = (GameObject)Instantiate (sparkEffectPrefab, pos, rot);
			sparkEffect.transform.parent = trans;
			sparkEffect.transform.Rotate (180f, 0f, 0f, Space.Self);
		}
	}

	void OnCollisionExit (Collision collision)
	{
		if (!isDisabled)
		{
			if (sparkEffect)
			{
				// Destroyed after 0.25 s; the destroyed object then compares as false, so the next
				// hit creates a new spark.
				DestroyObject (sparkEffect, 0.25f);
			}
		}
	}

	/// <summary>
	/// For each airborne wheel, a ray cast down from the bottom of the wheel, up to 20 units on the
	/// road layer only, records the gap to the road. A miss keeps the previous gap. The shadow
	/// hides only while both front wheels are off the ground.
	/// </summary>
	public void checkGroundHit ()
	{
		WheelHit hit;
		FL_ground = flWheelCollider.GetGroundHit (out hit);
		RaycastHit hitHeight;

		if (!FL_ground)
		{
			if (Physics.Raycast (
					flWheelCollider.transform.position + Vector3.down * flWheelCollider.radius, 
					Vector3.down, out hitHeight, 20f, layerMask_Road))
			{
				FL_groundY = hitHeight.distance;
			}
		}

		FR_ground = frWheelCollider.GetGroundHit (out hit);

		if (!FR_ground)
		{
			if (Physics.Raycast (
					frWheelCollider.transform.position + Vector3.down * frWheelCollider.radius, 
					Vector3.down, out hitHeight, 20f, layerMask_Road))
			{
				FR_groundY = hitHeight.distance;
			}
		}

		RL_ground = rlWheelCollider.GetGroundHit (out hit);

		if (!RL_ground)
		{
			if (Physics.Raycast (
					rlWheelCollider.transform.position + Vector3.down * rlWheelCollider.radius, 
					Vector3.down, out hitHeight, 20f, layerMask_Road))
			{
				RL_groundY = hitHeight.distance;
			}
		}

		RR_ground = rrWheelCollider.GetGroundHit (out hit);

		if (!RR_ground)
		{
			if (Physics.Raycast (
					rrWheelCollider.transform.position + Vector3.down * rrWheelCollider.radius, 
					Vector3.down, out hitHeight, 20f, layerMask_Road))
			{
				RR_groundY = hitHeight.distance;
			}
		}

		if (!FL_ground && !FR_ground)
		{
			shadow.renderer.enabled = false;
		}
		else 
		{
			shadow.renderer.enabled = true;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (!isDisabled)
		{	
			// A close overtake counts only at high speed or more, when leaving a vehicle's trigger.
			if (currentSpeed >= GameData.HIGH_SPEED)
			{
				if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
				{
					if (other.transform.tag.Equals ("vehicle"))
					{
						int addedScore = InGameStatics.IncCloseOverTakeCount ();
						float sign = Mathf.Sign (other.transform.position.x - trans.position.x);
						
						GameObject flyingScore = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
						flyingScore.GetComponent<FlyingScoreText> ().scoreText = "+" + addedScore;
						flyingScore.transform.position = Vector3.right * sign * 1.5f + Vector3.down * 1.5f + Vector3.forward;
						
						if (GameData.IsSound)
						{
							comboSound.pitch = 1.0f + (InGameStatics.closeOverTakeComboCount / 10f);
							comboSound.Play ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows two labels, the role text and the added score, both after 0.75 s; Vector3.down × −1.5
	/// places the first label 1.5 units up.
	/// </summary>
	void showDefeated ()
	{
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			int addedScore = InGameStatics.IncDefeatedCount ();

			GameObject flyingScore = (GameObject)Instantiate (
					flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
			flyingScore.GetComponent<FlyingScoreText> ().scoreText = (GameData.CurrentPlayerType == PlayerType.RACER) ? "Police Eliminated" : "Racer Eliminated";
			flyingScore.GetComponent<FlyingScoreText> ().delay = 0.75f;
			flyingScore.transform.position = Vector3.down * -1.5f + Vector3.forward;

			GameObject flyingScore2 = (GameObject)Instantiate (
					flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
			flyingScore2.GetComponent<FlyingScoreText> ().scoreText = "+" + addedScore;
			flyingScore2.GetComponent<FlyingScoreText> ().delay = 0.75f;
			flyingScore2.transform.position = Vector3.down * -0.9f + Vector3.forward;

			if (GameData.IsSound)
			{
				comboSound.pitch = 1.0f + (InGameStatics.closeOverTakeComboCount / 10f);
				comboSound.Play ();
			}
		}
	}

	/// <summary>
	/// Trigger zones tagged inside or outside switch CameraControl.isInside during play.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		if (!isDisabled)
		{
			if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
			{
				if (other.transform.tag.Equals ("inside"))
				{
					CameraControl.isInside = true;
				}
				else if (other.transform.tag.Equals ("outside"))
				{
					CameraControl.isInside = false;
				}
			}
		}
	}

	/// <summary>
	/// Adds a new AudioSource to this GameObject for each call, so every clip gets its own
	/// independent source.
	/// </summary>
	AudioSource addAudio (AudioClip clip, bool loop, bool playAwake, float vol)
	{
		AudioSource newAudio = gameObject.AddComponent<AudioSource> ();
		newAudio.clip = clip; 
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}

	/// <summary>
	/// While accelerating, finds the first band whose upper edge is above the speed and maps the
	/// position inside it to rpm: diff × redline + 2000, eased at 4 × dt. For example, with bands
	/// 40, 80, 120 at speed 100, diff is 0.5 and redline 7000 gives a target of 5500. At or above
	/// the last edge the rpm is held; off the throttle it eases to idle.
	/// </summary>
	void engineControl ()
	{
		if (isVerticalMove)
		{
			float maxSpeed = 0;
			float minSpeed = 0;

			for (int i = 0; i < gearRatio.Length; i++)
			{
				if (gearRatio [i] > currentSpeed)
				{
					if (i == 0)
					{
						minSpeed = 0;
					}
					else 
					{
						minSpeed = gearRatio [i-1];
					}

					maxSpeed = gearRatio [i];

					float diff = (currentSpeed - minSpeed) / (maxSpeed - minSpeed);

					if (nitro)
					{
						if (diff > 0.75f)
						{
							if (!nitro.activeSelf)
							{
								nitro.SetActive (true);
							}
						}
						else 
						{
							if (nitro.activeSelf)
							{
								nitro.SetActive (false);
							}
						}
					}

					targetRpm = Mathf.Lerp (targetRpm, diff * currentMaxRpm + 2000f, 4f * Time.deltaTime);
					engineRPM.setValue (targetRpm);

					break;
				}
			}
		}
		else 
		{
			targetRpm = Mathf.Lerp (targetRpm, currentMinRpm, 2f * Time.deltaTime);
			engineRPM.setValue (targetRpm);
		}

		// During play with sound on, the engine plays at the sound level and police get the
		// looping siren; otherwise the engine is muted and the siren stopped.
		if (GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			engine.setVolume (GameData.SoundLevel);
			
			if (GameData.CurrentPlayerType == PlayerType.POLICE)
			{
				if (!sirenSound.isPlaying)
				{
					sirenSound.Play ();
				}
			}
		}
		else 
		{
			engine.setVolume (0f);
			
			if (GameData.CurrentPlayerType == PlayerType.POLICE)
			{
				if (sirenSound.isPlaying)
				{
					sirenSound.Stop ();
				}
			}
		}
	}

	/// <summary>
	/// Publishes this car's damage on every physics step. During multiplayer play it sends
	/// position, rotation, velocities, speed and input flags every 0.1 s.
	/// </summary>
	void doMultiplayerJobs ()
	{
		MultiPlayerHelper.myDamageCount = damageCount;

		if (MultiPlayerHelper.isGameInMultiPlayer && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			sendDelay += Time.fixedDeltaTime;

			if (sendDelay >= 0.1f)
			{
				sendDelay = 0f;
				MultiPlayerHelper.sendRealTimeMessagePOSITION (
						rigidbody.position, rigidbody.rotation, rigidbody.velocity, rigidbody.angularVelocity, 
						currentSpeed, isBreak, isVerticalMove, damageCount);
			}

			// The match ends when the other side's state is game over.
			if (MultiPlayerHelper.MP_OTHER_CURRENT_STATE == MultiPlayerHelper.MP_STATE_GAMEOVER)
			{
				CameraControl.crashPoint = trans.position;
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;
			}
		}
	}
}
