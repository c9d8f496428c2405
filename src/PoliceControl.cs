/*
 * Drives an AI police car in Unity. Each frame Update calls AIControl, which chooses between
 * driving along the road (followTheRoad) and steering at the player (followThePlayer), and through
 * driveControl sets rear-wheel motor and brake torque from the forward raycast distance and the
 * player's position. Raycasts in checkForForward and checkForSides fill the shared fields
 * forwardDist, forwardTag and posX, the lateral lane target that followTheRoad eases toward.
 * Update then animates body pitch, roll and wheel spin and toggles smoke or water particles, while
 * FixedUpdate pushes airborne wheels down using heights that checkGroundHit stores. The static
 * policeCount and aheadFrame are shared by every instance, and a dead car drifts sideways and
 * destroys itself once it is behind the camera.
 */
using UnityEngine;

/// <summary>
/// Needs a BoxCollider on the same GameObject, because Start casts collider to one, plus a
/// Rigidbody and an AudioSource, which are reached through the legacy rigidbody and audio
/// shortcuts.
/// </summary>
public class PoliceControl : MonoBehaviour {
	public Transform carBody;
	public Transform shadow;
	/// <summary>
	/// Seconds since the last hit on the player; after 2 seconds Update sets isAggresive back to
	/// true and rerolls both hit modes.
	/// </summary>
	private float agressiveTimeCount;
	/// <summary>
	/// While false, the car does not push sideways into the player, does not keep accelerating into
	/// a player ahead, and does not reverse toward a slow player.
	/// </summary>
	private bool isAggresive=true;
	/// <summary>
	/// Shared material of the brake-light mesh found in Start; driveControl sets its _Intensity to
	/// 3 while braking and to 0 otherwise, so driveControl needs it to be found.
	/// </summary>
	private Material stopLightMat;

	public Transform frWheel;
	public Transform flWeel;
	public Transform rrWheel;
	public Transform rlWheel;
	
	public WheelCollider frWheelCollider;
	public WheelCollider flWheelCollider;
	public WheelCollider rrWheelCollider;
	public WheelCollider rlWheelCollider;
	
	/// <summary>
	/// Start overwrites motorTorque and brakeTorque with 512 and 1000, so inspector values do not
	/// apply.
	/// </summary>
	public float motorTorque=10;
	public float brakeTorque=60;
	/// <summary>
	/// Top speed in the same units as currentSpeed; Start sets it to 150, and outside idle mode
	/// AIControl replaces it every frame with 1.25 times the player's limit.
	/// </summary>
	public float maxVerticalSpeed=50;
	
	/// <summary>
	/// Per-frame yaw cap in degrees: setSteeringAngle lerps from maxSteeringAngle at speed 0 to
	/// minSteeringAngle at speed 300, so at speed 150 the cap is 10 + (0.25 - 10) * 0.5 = 5.125.
	/// </summary>
	public float maxSteeringAngle=10;
	public float minSteeringAngle=0.25f;
	/// <summary>
	/// Degrees of yaw applied directly to the transform on each setSteeringAngle call; it is also
	/// multiplied by 5 to turn the front wheel meshes.
	/// </summary>
	public float steeringAngle;

	public GameObject carExplosionEffectPrefab;
	public GameObject smallExplosionEffectPrefab;
	
	public ParticleSystem LF_smoke;
	public ParticleSystem RF_smoke;
	public ParticleSystem RL_smoke;
	public ParticleSystem RR_smoke;

	public ParticleSystem FL_water;
	public ParticleSystem FR_water;
	public ParticleSystem RL_water;
	public ParticleSystem RR_water;
	
	/// <summary>
	/// Current steering cap and the fraction of it in use (0 to 1), kept from the last
	/// setSteeringAngle call for the smoke and water effects.
	/// </summary>
	private float limitAngle;
	private float steeringAngleFactor;
	
	private float cBodyZRot;
	private float cBodyTargetZRot;
	
	private Transform trans;
	/// <summary>
	/// Set by driveControl for accelerating and for braking; Update uses them to pitch the body,
	/// and the effect methods use them to pick which wheels smoke.
	/// </summary>
	private bool isVerticalMove;
	private bool isBrake;
	
	public float currentZPos;
	
	//speedometer
	public float currentSpeed;
	
	public float currentXAcce;
	private float targetXAngle;
	private float currentXAngle;
	
	private float targetYPos;
	private float currentYPos;
	
	/// <summary>
	/// currentSpeed / maxVerticalSpeed, clamped to at most 1 and computed in setSteeringAngle; it
	/// drives pitch, body lift and the particle settings.
	/// </summary>
	private float speedFactor;
	private float initCarBodyY;
	
	/// <summary>
	/// Half the BoxCollider's width and length. These place the side rays and serve as the unit for
	/// lane width and side clearance.
	/// </summary>
	private float halfSizeX;
	private float halfSizeZ;
	
	/// <summary>
	/// The forward rays start from this transform, not from the car's own position.
	/// </summary>
	public Transform routeObj;
	/// <summary>
	/// Local offsets for the six side rays: the left and right edges at the front, middle and rear,
	/// each raised 1 unit. For example, a 2 by 4 box gives rayLF = (-1, 1, 2).
	/// </summary>
	private Vector3 rayLF=Vector3.zero;
	private Vector3 rayLM=Vector3.zero;
	private Vector3 rayLR=Vector3.zero;
	
	private Vector3 rayRF=Vector3.zero;
	private Vector3 rayRM=Vector3.zero;
	private Vector3 rayRR=Vector3.zero;
	
	/// <summary>
	/// Number of live police cars: incremented in Start, decremented in OnDestroy and clamped at 0.
	/// </summary>
	public static int policeCount=0;
	// The last frame in which a police car was ahead of the camera.
	private static int aheadFrame=-1;
	
	/// <summary>
	/// Whether each wheel collider touched ground on the last checkGroundHit. False disables that
	/// wheel's particles and makes FixedUpdate push the car down at that wheel.
	/// </summary>
	private bool FL_ground;
	private bool FR_ground;
	private bool RL_ground;
	private bool RR_ground;
	
	/// <summary>
	/// Height of a wheel's bottom above the road while it is airborne. A wheel with no road within
	/// 20 units keeps the value from its last successful ray.
	/// </summary>
	private float FL_groundY;
	private float FR_groundY;
	private float RL_groundY;
	private float RR_groundY;
	
	//effect
	public AudioClip crashClip;
	public AudioClip smallCrashClip;
	/// <summary>
	/// Two extra AudioSources added in Awake, separate from the engine audio that Update plays and
	/// stops.
	/// </summary>
	private AudioSource crashSound;
	private AudioSource smallCrashSound;
	
	//AI control
	private bool isSlowdown=false;
	/// <summary>
	/// isCanSlowdown is true when checkForSides last found the player within 0.1 units of the car's
	/// centre line in local x; CloseThePlayer then turns isSlowdown on, and driveControl responds
	/// with light braking.
	/// </summary>
	private bool isCanSlowdown=false;
	
	private bool isPreventVelocity=true;
	/// <summary>
	/// Idle mode applies a fixed 200 motor torque below speed 150. driveControl clears it once the
	/// car is less than 10 units ahead of the player or behind the player.
	/// </summary>
	private bool isInIdleMode=true;
	
	/// <summary>
	/// The car aims for a point 15 units ahead of the player; driveControl scales torque and
	/// decides to brake relative to player z + torqueDist.
	/// </summary>
	private float torqueDist=15;
	/// <summary>
	/// Seconds counted after the car first drops behind the camera; once reached, AIControl marks
	/// the car dead when it is more than 10 units behind the camera.
	/// </summary>
	public float lifeTime=10;
	
	public bool isDeath=false;
	public int crashCount=0;

	/// <summary>
	/// canHitFromBack is random per car and rerolled when aggression returns. It decides whether
	/// the car keeps accelerating into a player ahead; canHitFromSide decides whether the middle
	/// side rays pull the car into the player.
	/// </summary>
	private bool canHitFromBack=true;
	private bool canHitFromSide=true;
	
	/// <summary>
	/// Describes the nearest hit from checkForForward, which runs every third frame. forwardDist
	/// stays 999 until the first check, and a check with no hit gives 9999.
	/// </summary>
	private Vector3 forwardPosition=Vector3.zero;
	private string forwardTag=string.Empty;
	private float forwardDist=999;
	
	/// <summary>
	/// Bit masks for raycasts. The three fields below hold plain layer indices for
	/// Physics.IgnoreLayerCollision, not masks.
	/// </summary>
	private int layerMask_VehiclePlayer;
	private int layerMask_VehiclePlayerSideBarrier;
	
	private int layerMask_vehicle;
	private int layerMask_bigVehicle;
	private int layerMask_police;
	
	private float preventVelocityTimeout=0;
	private float lifeTimeCount=0;
	private bool isStartLifeTimeCount=false;
	private int layerMask_Road;
	private float currentVelocityMagnitude;
	/// <summary>
	/// Seconds spent with all wheels airborne or more than 150 units behind the player; past 5
	/// seconds the car dies.
	/// </summary>
	private float dieTimeout;
	
	/// <summary>
	/// At most one big explosion per car at a time; while it exists, player hits spawn no new big
	/// effect or sound.
	/// </summary>
	private GameObject carExplosionEffect;
	
	/// <summary>
	/// Lateral target in lane units, clamped to ±3. currentPosX follows it smoothly, and
	/// followTheRoad aims at road centre + currentPosX * 2.7 * halfSizeX.
	/// </summary>
	private float posX=0;
	private float currentPosX=0;
	private float posVal=0;
	
	/// <summary>
	/// Latched once the car is ahead of a slow player and has nearly stopped. From then on it
	/// steers at the player instead of along the road, until the player speeds up or passes.
	/// </summary>
	private bool isControlledFollowPlayer=false;
	/// <summary>
	/// Reverse toward the player: steering is inverted and the rear motor torque is -20 instead of
	/// 20.
	/// </summary>
	private bool isFollowPlayerByBack=false;
	
	private bool isNearToSidebar=false;
	
	void Awake(){
		// Volumes scale with GameData.SoundLevel. Both sources are created in Awake, so they exist
		// before Start and before any collision callback.
		crashSound=addAudio(crashClip,false,false,0.5f*GameData.SoundLevel);
		smallCrashSound=addAudio(smallCrashClip,false,false,0.15f*GameData.SoundLevel);
		
		// Mask for the "road" layer only, used by the downward rays in checkGroundHit.
		layerMask_Road = 1 << LayerMask.NameToLayer("road");
	}

	// Use this for initialization
	void Start () {
		
		
		crashCount=0;
		
		// Each car has a 50% chance to ram from behind; side hits start enabled.
		canHitFromBack=Random.Range(0,2)==0;
		canHitFromSide=true;
		
		//chase player
		layerMask_VehiclePlayer=(1 << LayerMask.NameToLayer("vehicle"))+(1 << LayerMask.NameToLayer("player"))+(1 << LayerMask.NameToLayer("bigVehicle"))+(1 << LayerMask.NameToLayer("police"));
		// The side rays also hit barriers, so walls block lane changes just as cars do.
		layerMask_VehiclePlayerSideBarrier= layerMask_VehiclePlayer+(1 << LayerMask.NameToLayer("sideBarrier"));
		// Stored as layer indices with no shift, because AIControl passes them to
		// Physics.IgnoreLayerCollision.
		layerMask_vehicle=LayerMask.NameToLayer("vehicle");
		layerMask_bigVehicle=LayerMask.NameToLayer("bigVehicle");
		layerMask_police=LayerMask.NameToLayer("police");
	
		isInIdleMode=true;
			
			
		policeCount++;
		if(isInIdleMode){
			maxVerticalSpeed=150;
			
		}else{
			maxVerticalSpeed=PlayerCarControl.maxVerticalSpeed*1.2f;
		}
		
		// Fixed values that replace any set in the inspector.
		motorTorque=512;
		brakeTorque=1000;
		
		trans=transform;
		
		// Lowering the centre of mass by 0.9 units makes the body harder to roll over.
		rigidbody.centerOfMass+=new Vector3(0,-0.9f,0);
		
		// Base height for the body's lift and roll offset applied in Update.
		initCarBodyY=carBody.localPosition.y;
		// The cast throws if the collider is not a BoxCollider.
		halfSizeX=((BoxCollider)gameObject.collider).size.x/2;
		halfSizeZ=((BoxCollider)gameObject.collider).size.z/2;
		
		rayLF=(-Vector3.right*halfSizeX)+Vector3.forward*halfSizeZ+Vector3.up;
		rayLM=(-Vector3.right*halfSizeX)+Vector3.up;
		rayLR=(-Vector3.right*halfSizeX)-Vector3.forward*halfSizeZ+Vector3.up;
		
		rayRF=(Vector3.right*halfSizeX)+Vector3.forward*halfSizeZ+Vector3.up;
		rayRM=(Vector3.right*halfSizeX)+Vector3.up;
		rayRR=(Vector3.right*halfSizeX)-Vector3.forward*halfSizeZ+Vector3.up;
		
		// Finds the brake-light slot by its instance name, because reading .materials yields
		// instances named with the " (Instance)" suffix. The stored reference is the shared
		// material at the same index. If nothing matches, stopLightMat stays null.
		foreach(MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>()){
			for(int i=0;i<mesh.materials.Length;i++){
				if(mesh.materials[i].name.Equals("backLightTexture (Instance)")){
					stopLightMat=mesh.sharedMaterials[i];
                }
            }
        }
	}
	
	void OnDestroy(){
		policeCount--;
		if(policeCount<0){
			policeCount=0;
		}
	}
	
	/// <summary>
	/// Only during play. For each airborne wheel, adds a downward velocity change at that wheel of
	/// 10 times its last measured height, so 0.5 units up gives 5 units/s downward in that step.
	/// </summary>
	void FixedUpdate () {
		if(GameStates.CURRENT_GAME_STATE==GameStates.GAME_STATE_PLAY){
			if(!FL_ground)
			{
				float val=FL_groundY;
				rigidbody.AddForceAtPosition(Vector3.down*(10*val),flWheelCollider.transform.position, ForceMode.VelocityChange);
			}
			
			if(!FR_ground)
			{
				float val=FR_groundY;
				rigidbody.AddForceAtPosition(Vector3.down*(10*val),frWheelCollider.transform.position, ForceMode.VelocityChange);
			}
			
			if(!RL_ground)
			{
				float val=RL_groundY;
				rigidbody.AddForceAtPosition(Vector3.down*(10*val),rlWheelCollider.transform.position, ForceMode.VelocityChange);
			}
			
			if(!RR_ground)
			{
				float val=RR_groundY;
				rigidbody.AddForceAtPosition(Vector3.down*(10*val),rrWheelCollider.transform.position, ForceMode.VelocityChange);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		// AIControl runs first, so torque, steering and the brake and acceleration flags are set
		// before the body animation below reads them.
		AIControl();
		
		
		// Two seconds after a player hit, aggression returns and both hit modes are rerolled
		// 50/50.
		if(!isAggresive){
			agressiveTimeCount+=Time.deltaTime;
			if(agressiveTimeCount>2.0f){
				isAggresive=true;
				canHitFromBack=Random.Range(0,2)==0;
                canHitFromSide=Random.Range(0,2)==0;
            }
        }
		//life time
		if(isStartLifeTimeCount){
			lifeTimeCount+=Time.deltaTime;
		}else{
			if(trans.position.z<CameraControl.currentZPos){
				isStartLifeTimeCount=true;
			}
		}
		
		//die when out of map
		if(!FL_ground && !FR_ground && !RL_ground && !RR_ground || trans.position.z<PlayerCarControl.currentPos.z-150){
			// The condition must hold for 5 continuous seconds; CameraControl.isNeedToKillPolice
			// is raised as well.
			dieTimeout+=Time.deltaTime;
			if(dieTimeout>5.0f){
				isDeath=true;
				CameraControl.isNeedToKillPolice=true;
			}
		}else{
			dieTimeout=0;
		}
      
        // Engine audio on the built-in AudioSource plays only while sound is on, the game is in
        // play and the car is alive.
        if (GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY && !isDeath){
            if (!audio.isPlaying)
            {
                audio.Play();
            }
        }else{
			if (audio.isPlaying)
            {
                audio.Stop();
            }
        }
		
		// Location 2 uses water spray instead of tyre smoke.
		if(GameData.SELECTED_LOCATION==2){
			waterControl();
		}else{
			smokeControl();
		}
		
		// Ground flags are refreshed after the die check and effects have used them, so those read
		// last frame's values.
		checkGroundHit();
		
		// Accelerating sets a pitch target of -3 * (1 - speedFactor) degrees, e.g. -1.5 at half
		// speed. Braking gives 5 * speedFactor degrees and lifts the body by 0.2 * speedFactor.
		if(isVerticalMove){
			targetXAngle=-3*(1-speedFactor);
			targetYPos=0;
		}else{
			if(isBrake){
				targetXAngle=5*speedFactor;
				targetYPos=0.2f*speedFactor;
			}else{
				targetXAngle=0;
				targetYPos=0;
			}
		}
		
		// Lerping with 8 * deltaTime moves about 13% of the way to the target each frame at 60
		// fps.
		currentXAngle=Mathf.Lerp(currentXAngle,targetXAngle,8*Time.deltaTime);
		currentYPos=Mathf.Lerp(currentYPos,targetYPos,8*Time.deltaTime);
		
		// Roll follows three times the target, clamped to ±8 degrees, cut to a quarter with camera
		// type 2 and zeroed below speed 10.
		cBodyZRot=Mathf.Lerp(cBodyZRot,(cBodyTargetZRot*3),8*Time.deltaTime);
		cBodyZRot=Mathf.Max(-8,Mathf.Min(8,cBodyZRot));
		
		if(GameData.CAMERA_TYPE == 2){
			cBodyZRot*=0.25f;
		}
		
		if(currentSpeed<10){
			cBodyZRot=0;	
		}
		
		// Roll lifts the body slightly: 8 degrees of roll adds 0.08 units.
		carBody.localPosition=new Vector3(carBody.localPosition.x,initCarBodyY+currentYPos+(Mathf.Abs(cBodyZRot*0.01f)),carBody.localPosition.z);
		carBody.localEulerAngles=new Vector3(carBody.localEulerAngles.x,carBody.localEulerAngles.y,cBodyZRot);
		
		carBody.localEulerAngles=new Vector3(currentXAngle,carBody.localEulerAngles.y,carBody.localEulerAngles.z);
		
		// rpm / 60 * 360 is degrees per second, so multiplying by deltaTime gives this frame's
		// spin: 120 rpm at 60 fps is 12 degrees. The rear meshes reuse the front colliders'
		// values.
		float deltaTimeToSpeed=((frWheelCollider.rpm/60)*360)*Time.deltaTime;
		float deltaTimeToSpeed_2=((flWheelCollider.rpm/60)*360)*Time.deltaTime;
		
		frWheel.Rotate(deltaTimeToSpeed,0,0,Space.Self);
		flWeel.Rotate(deltaTimeToSpeed_2,0,0,Space.Self);
		rrWheel.Rotate(deltaTimeToSpeed,0,0,Space.Self);
		rlWheel.Rotate(deltaTimeToSpeed_2,0,0,Space.Self);
		
		// Front wheel yaw is steeringAngle * 5 minus the wheel's current z angle.
		frWheel.localEulerAngles=new Vector3(frWheel.localEulerAngles.x,(steeringAngle*5)-frWheel.localEulerAngles.z,frWheel.localEulerAngles.z);
		flWeel.localEulerAngles=new Vector3(flWeel.localEulerAngles.x,(steeringAngle*5)-flWeel.localEulerAngles.z,flWeel.localEulerAngles.z);
		
		currentZPos=transform.position.z;
		// 2πr·rpm is metres per minute, and * 60 / 1000 turns that into km/h, rounded; r = 0.35 at
		// 1000 rpm gives about 132. Only the rear-left wheel's spin is read, not body velocity,
		// and reverse spin gives a negative value.
		currentSpeed=Mathf.Round((2*Mathf.PI*rlWheelCollider.radius*rlWheelCollider.rpm*60)/1000);
		
		if(GameStates.CURRENT_GAME_STATE==GameStates.GAME_STATE_PLAY){
			
			// Feeds the shared run statistics: top speed, distance as speed * deltaTime / 1000,
			// and the part of that distance covered at speed 150 or more.
			currentVelocityMagnitude=rigidbody.velocity.magnitude;
			if(InGameStatics.maxSpeed<currentSpeed){
				InGameStatics.maxSpeed=currentSpeed;
			}
				
			InGameStatics.distance+=(currentSpeed*Time.deltaTime)/1000;
			if(currentSpeed>=150)
			{
				InGameStatics.distanceInHighSpeed+=(currentSpeed*Time.deltaTime)/1000;
        }
        }
     
	}
	
	/// <summary>
	/// Smoke lasts less and emits more as speed rises: at speedFactor 0.5, lifetime is 0.25 s and
	/// the rate is 55 per second.
	/// </summary>
	void smokeControl(){
		if(GameStates.CURRENT_GAME_STATE==GameStates.GAME_STATE_PLAY){
			LF_smoke.startLifetime=Mathf.Max(0.1f,0.5f*(1-speedFactor));
			RF_smoke.startLifetime=Mathf.Max(0.1f,0.5f*(1-speedFactor));
			RL_smoke.startLifetime=Mathf.Max(0.1f,0.5f*(1-speedFactor));
			RR_smoke.startLifetime=Mathf.Max(0.1f,0.5f*(1-speedFactor));
			
			LF_smoke.emissionRate=30+(50*speedFactor);
			RF_smoke.emissionRate=30+(50*speedFactor);
			RL_smoke.emissionRate=30+(50*speedFactor);
			RR_smoke.emissionRate=30+(50*speedFactor);
			
			// Rear wheels smoke while accelerating below speed 40, and all four while braking
			// above speed 20. Otherwise the front wheels smoke only when steering past 75% of the
			// cap: a negative angle smokes the right front, a positive one the left front.
			if((isBrake && currentSpeed>20) || (isVerticalMove && currentSpeed<40)){
				if(isVerticalMove){
					RL_smoke.enableEmission=true;
					RR_smoke.enableEmission=true;
				}
				
				if(isBrake){
					LF_smoke.enableEmission=true;
					RF_smoke.enableEmission=true;
				
					RL_smoke.enableEmission=true;
					RR_smoke.enableEmission=true;
				}
			}else{
				
				LF_smoke.enableEmission=false;
				RF_smoke.enableEmission=false;
				RL_smoke.enableEmission=false;
				RR_smoke.enableEmission=false;
				
				if(Mathf.Abs(steeringAngle)>limitAngle*0.75f)
				{
					if(steeringAngle<0){
						LF_smoke.enableEmission=false;
						RF_smoke.enableEmission=true;
					}else{
						LF_smoke.enableEmission=true;
						RF_smoke.enableEmission=false;
					}
				}else{
					LF_smoke.enableEmission=false;
					RF_smoke.enableEmission=false;
				}
			}

			// Airborne wheels never smoke, overriding every choice above.
			if(!FL_ground)
			{
				LF_smoke.enableEmission=false;
			}
			
			if(!FR_ground)
			{
				RF_smoke.enableEmission=false;
			}
			
			if(!RL_ground)
			{
				RL_smoke.enableEmission=false;
			}
			
			if(!RR_ground)
			{
				RR_smoke.enableEmission=false;
			}
		}else{
			LF_smoke.enableEmission=false;
			RF_smoke.enableEmission=false;
			RL_smoke.enableEmission=false;
			RR_smoke.enableEmission=false;
		}
	
	}
	
	void waterControl(){
		// Spray shows at any speed above 5 during play.
		if(GameStates.CURRENT_GAME_STATE==GameStates.GAME_STATE_PLAY && currentSpeed>5){
			FL_water.enableEmission=true;
			FR_water.enableEmission=true;
			RL_water.enableEmission=true;
			RR_water.enableEmission=true;
			
			float upForce=0;
			// Slow acceleration gives a fixed 0.5 s lifetime and lowers gravity by 5. Otherwise
			// lifetime grows with speed, from a floor of 0.1 s up to 0.5 s at top speed.
			if(isVerticalMove && currentSpeed<40)
            {
				upForce=-5;
				
				FL_water.startLifetime=0.5f;
				FR_water.startLifetime=0.5f;
				RL_water.startLifetime=0.5f;
				RR_water.startLifetime=0.5f;
			}else{
				FL_water.startLifetime=Mathf.Max(0.1f,0.5f*speedFactor);
				FR_water.startLifetime=Mathf.Max(0.1f,0.5f*speedFactor);
				RL_water.startLifetime=Mathf.Max(0.1f,0.5f*speedFactor);
				RR_water.startLifetime=Mathf.Max(0.1f,0.5f*speedFactor);
            }
			
			// Base gravity falls from 10 at rest to a floor of 4, reached at speedFactor 0.6.
			// Steering adds up to 2 on one side and removes it on the other, and the rear sprays
			// get half. At rest, with a negative angle at the full cap: front-left 12, front-right
			// 8, rear-left 6.
			float baseForce=Mathf.Max(4,10*(1-speedFactor));
			
			float boundForce_l=0;
			float boundForce_r=0;
			if(steeringAngle<0){
				boundForce_l=2*steeringAngleFactor;
				boundForce_r=-(2*steeringAngleFactor);
			}else{
                boundForce_r=2*steeringAngleFactor;
				boundForce_l=-(2*steeringAngleFactor);
			}
			
			FL_water.gravityModifier=baseForce+boundForce_l+upForce;
			FR_water.gravityModifier=baseForce+boundForce_r+upForce;
			RL_water.gravityModifier=(baseForce+boundForce_l+upForce)*0.5f;
			RR_water.gravityModifier=(baseForce+boundForce_r+upForce)*0.5f;
			
			
			
			if(!FL_ground)
			{
				FL_water.enableEmission=false;
			}
			
			if(!FR_ground)
			{
				FR_water.enableEmission=false;
			}
			
			if(!RL_ground)
			{
				RL_water.enableEmission=false;
			}
			
			if(!RR_ground)
			{
				RR_water.enableEmission=false;
			}
		}else{
			FL_water.enableEmission=false;
			FR_water.enableEmission=false;
			RL_water.enableEmission=false;
			RR_water.enableEmission=false;
		}
	}
	
	/// <summary>
	/// Casts three 100-unit forward rays from routeObj raised 1 unit: one at its right edge, one at
	/// its left edge and one at its centre. Returns the nearest hit distance, or 9999 if none hits,
	/// and records that hit's position and tag; on a miss the old position and tag remain.
	/// </summary>
	float checkForForward(){
		RaycastHit hit;
		float dist=9999;
		
		//for check car forward safe
		if(Physics.Raycast(routeObj.position+Vector3.up+routeObj.TransformDirection((Vector3.right*(halfSizeX))),routeObj.TransformDirection((Vector3.forward*0.15f)),out hit,100,layerMask_VehiclePlayer)){
			dist=hit.distance;
			
			forwardPosition=hit.transform.position;
			forwardTag=hit.transform.tag;
		}
		
		if(Physics.Raycast(routeObj.position+Vector3.up-routeObj.TransformDirection((Vector3.right*(halfSizeX))),routeObj.TransformDirection((Vector3.forward*0.15f)),out hit,100,layerMask_VehiclePlayer)){
			// A later ray replaces the record only when it is strictly closer.
			if(dist>hit.distance){
				dist=hit.distance;
				
				forwardPosition=hit.transform.position;
				forwardTag=hit.transform.tag;
            }
        }
		
		if(Physics.Raycast(routeObj.position+Vector3.up,routeObj.TransformDirection((Vector3.forward*0.15f)),out hit,100,layerMask_VehiclePlayer)){
			if(dist>hit.distance){
				dist=hit.distance;
				
				forwardPosition=hit.transform.position;
				forwardTag=hit.transform.tag;
			}
		}
		
		return dist;
	}
	
	/// <summary>
	/// Returns a lateral push for posX: negative moves the target toward world -x, positive toward
	/// +x. It combines side clearance, deliberate side hits on the player and lane choice around an
	/// obstacle ahead.
	/// </summary>
	float checkForSides(){
		RaycastHit hit;
		
		bool canChangeLeft=true;
		bool canChangeRight=true;
		
		float falseForce=0;
		
		//find left dist
		float distL=999;
		float distR=999;
		
		float checkDist=20;
		
		//for check car side safe
        if (Physics.Raycast(trans.position + trans.TransformDirection(rayLF), Vector3.left * 0.2f, out hit, checkDist, layerMask_VehiclePlayerSideBarrier))
        {
            if (hit.distance < distL)
            {
                distL = hit.distance;
            }
        }
        
        if (Physics.Raycast(trans.position + trans.TransformDirection(rayLM), Vector3.left * 0.2f, out hit, checkDist, layerMask_VehiclePlayerSideBarrier)){
			if(hit.distance<distL){
				distL=hit.distance;
            }
			
			// When aggressive, a player seen by the middle-left ray pulls the target 2 toward -x,
			// into the player; the right side mirrors this.
			if(isAggresive && canHitFromSide){
				if(hit.transform.tag.Equals("Player")){
                    falseForce-=2.0f;
                }
            }
        }
        
        if (Physics.Raycast(trans.position + trans.TransformDirection(rayLR), Vector3.left * 0.2f, out hit, checkDist, layerMask_VehiclePlayerSideBarrier))
        {
            if (hit.distance < distL)
            {
                distL = hit.distance;
            }
        }
        
		if(Physics.Raycast(trans.position+trans.TransformDirection (rayRF),Vector3.right*0.2f,out hit,checkDist,layerMask_VehiclePlayerSideBarrier)){
			if(hit.distance<distR){
				distR=hit.distance;
			}
		}
		
		if(Physics.Raycast(trans.position+trans.TransformDirection (rayRM),Vector3.right*0.2f,out hit,checkDist,layerMask_VehiclePlayerSideBarrier)){
			if(hit.distance<distR){
				distR=hit.distance;
			}
			
			if(isAggresive && canHitFromSide){
				if(hit.transform.tag.Equals("Player")){
					falseForce+=2.0f;
				}
			}
		}
		
		if(Physics.Raycast(trans.position+trans.TransformDirection (rayRR),Vector3.right*0.2f,out hit,checkDist,layerMask_VehiclePlayerSideBarrier)){
			if(hit.distance<distR){
				distR=hit.distance;
			}
		}
		
		// A side gap smaller than one car width (2 * halfSizeX) blocks moving that way.
		if(distL<(halfSizeX*2)){
			canChangeLeft=false;
		}
		
		if(distR<(halfSizeX*2)){
			canChangeRight=false;
		}
		
		//find car in sideFront
		float distL_front=999;
		float distR_front=999;
		
		// Side-front rays run 50 units forward from three half-widths on either side of routeObj,
		// to see which neighbouring lane is clearer.
		if(Physics.Raycast(routeObj.position+Vector3.up+trans.TransformDirection((Vector3.right*(halfSizeX*3))),trans.TransformDirection((Vector3.forward*0.15f)),out hit,50,layerMask_VehiclePlayer)){
			distR_front=hit.distance;
		}
		
		if(Physics.Raycast(routeObj.position+Vector3.up-trans.TransformDirection((Vector3.right*(halfSizeX*3))),trans.TransformDirection((Vector3.forward*0.15f)),out hit,50,layerMask_VehiclePlayer)){
			distL_front=hit.distance;
		}
		
		// The player's x in the car's local space: negative means the player is on the car's left.
		float playerSide=trans.InverseTransformPoint(PlayerCarControl.currentPos).x;
		
		// With a non-player obstacle within 40 ahead, the car moves toward the side whose
		// side-front hit is farther. For example, a left hit at 12 and a right hit at 30 gives +1.
		if(forwardDist<40 && !forwardTag.Equals("Player")){
			
			if(distL_front<distR_front){
				falseForce+=1;
            }else{
				if(distL_front>distR_front){
					falseForce-=1;
            }else{
					// On a tie, such as no hits on either side (both 999), the side comes from
					// where the obstacle sits. An obstacle at or right of centre sends the car
					// left (-1) unless the left is blocked, or the player is within 15 units
					// behind on the left; in those cases the push is +1. An obstacle on the left
					// mirrors this.
					float forwardSide=trans.InverseTransformPoint(forwardPosition).x;
					
					if(forwardSide>=0){
						if(canChangeLeft){
							if(PlayerCarControl.currentPos.z<trans.position.z && Vector3.Distance(PlayerCarControl.currentPos,trans.position)<15 && playerSide<0){
								falseForce+=1;
						
							}else{
								falseForce-=1;
							}
						}else{
							falseForce+=1;
						}
                    }else{
						if(canChangeRight){
							if(PlayerCarControl.currentPos.z<trans.position.z && Vector3.Distance(PlayerCarControl.currentPos,trans.position)<15 && playerSide>0){
								falseForce-=1;
                        }else{
								falseForce+=1;
							}
                        }else{
							falseForce-=1;
						}
                    }
                }
			}
            
        }else{
			// With no such obstacle, the target drifts 0.25 toward the player's side, and slowing
			// down is allowed only when the player is almost on the car's centre line.
			if(Mathf.Abs(playerSide)<=0.1f){
				isCanSlowdown=true;
			}else{
				isCanSlowdown=false;
            }

			if(playerSide<0){
				falseForce-=0.25f;
            }else{
				falseForce+=0.25f;
            }
        }
		
		return falseForce;
	}
	
	void AIControl(){
		// Once no police car is ahead of the camera (in this frame or the last, whatever the update
		// order), police stop colliding with traffic; this is a global layer setting, so it
		// affects every police car. The Get check avoids re-setting it every frame.
		if(trans.position.z>CameraControl.currentZPos){
			aheadFrame=Time.frameCount;
		}
		if(aheadFrame<Time.frameCount-1){
			if(!Physics.GetIgnoreLayerCollision(layerMask_police,layerMask_vehicle)){
				Physics.IgnoreLayerCollision(layerMask_police,layerMask_vehicle,true);
				Physics.IgnoreLayerCollision(layerMask_police,layerMask_bigVehicle,true);
			}
		}else{
			if(Physics.GetIgnoreLayerCollision(layerMask_police,layerMask_vehicle)){
				Physics.IgnoreLayerCollision(layerMask_police,layerMask_vehicle,false);
				Physics.IgnoreLayerCollision(layerMask_police,layerMask_bigVehicle,false);
            }
        }
		
		// Outside idle mode, the top speed tracks 1.25 times the player's limit every frame.
		if(!isInIdleMode){
			maxVerticalSpeed=PlayerCarControl.maxVerticalSpeed*1.25f;
		}
		
		if(!isDeath && GameStates.CURRENT_GAME_STATE==GameStates.GAME_STATE_PLAY){
		
		// After lifeTime seconds, the car dies once it is more than 10 units behind the camera.
		if(lifeTimeCount>=lifeTime){
			if(trans.position.z<CameraControl.currentZPos-10){
				isDeath=true;
            }
        }
		
		// The forward rays run every third frame; forwardDist is reused in between.
		if(Time.frameCount%3==0){
			forwardDist=checkForForward();
        }
		
		driveControl();
		
		// When the player is below speed 30 and not ahead of this car, the car first follows the
		// road until it is almost stopped (below 5), then latches into steering at the player. A
		// player more than 7 to the side and more than 20 behind never triggers reversing;
		// otherwise only an aggressive car reverses.
		if(PlayerCarControl.currentSpeed<30)
		{
			if(PlayerCarControl.currentZPos<=trans.position.z){
				if(!isControlledFollowPlayer){
					float magnitude_playerX=Mathf.Abs(trans.InverseTransformPoint(PlayerCarControl.currentPos).x);
					
					if(magnitude_playerX>7 && trans.position.z-PlayerCarControl.currentZPos>20){
						isFollowPlayerByBack=false;
					}else{
						if(isAggresive){							
							isFollowPlayerByBack=true;
						}else{
							isFollowPlayerByBack=false;
                        }
					}
                    followTheRoad();
					if(currentSpeed<5){
						isControlledFollowPlayer=true;
					}
					
				}else{
					followThePlayer();
	                // In follow mode the rear wheels get a small ±20 torque, with 500 brake torque
	                // above speed 30 that is released at or below 30.
	                if (currentSpeed > 30)
	                {
	                    rlWheelCollider.brakeTorque = 500.0f;
	                    rrWheelCollider.brakeTorque = 500.0f;
	                }
	                rlWheelCollider.motorTorque = isFollowPlayerByBack ? -20.0f : 20.0f;
	                rrWheelCollider.motorTorque = isFollowPlayerByBack ? -20.0f : 20.0f;

	                if (currentSpeed <= 30)
	                {
	                    rlWheelCollider.brakeTorque = 0.0f;
	                    rrWheelCollider.brakeTorque = 0.0f;
	                }
				}
            }else{
				// Any other case returns to road driving and drops the latch.
				followTheRoad();
				isControlledFollowPlayer=false;
			}
		}else{
			followTheRoad();
			isControlledFollowPlayer=false;
		}
		}else{
			// While dead or outside play, the rear wheels get no drive and 250 brake torque.
			rlWheelCollider.motorTorque=0;
			rrWheelCollider.motorTorque=0;
			
			rlWheelCollider.brakeTorque=250;
			rrWheelCollider.brakeTorque=250;
			if(isDeath){
				// A dead car moves its lane target away from the player at 50 units per second,
				// clamped to ±3. Once it is 20 units behind the camera it destroys itself and sets
				// PlayerCarControl.isRivalDeath.
				float playerSide=trans.InverseTransformPoint(PlayerCarControl.currentPos).x;
				
				if(playerSide<0){
					posX+=50*Time.deltaTime;
				}else{
					posX-=50*Time.deltaTime;
				}
				
				if(Mathf.Abs(posX)>3){
					posX=3*Mathf.Sign(posX);
                }
				
				followTheRoad();
				
				if(trans.position.z<CameraControl.currentZPos-20){
					Destroy(gameObject);
					PlayerCarControl.isRivalDeath=true;
                }
            }
		}
    }
	
	/// <summary>
	/// Steers toward the player's position at the car's own height, using maxSteeringAngle times
	/// local x over distance. A player 5 to the right and 5 ahead gives 10 * 0.707, about 7.1
	/// degrees; the sign is flipped when reversing.
	/// </summary>
	void followThePlayer(){
		
		Vector3 nextPoint=trans.InverseTransformPoint(new Vector3(PlayerCarControl.currentPos.x,trans.position.y,PlayerCarControl.currentPos.z));
            
        float steeringAngle_dir=(maxSteeringAngle)*(nextPoint.x/nextPoint.magnitude);
        
		steeringAngle=steeringAngle_dir;
			
		if(isFollowPlayerByBack){
			steeringAngle*=-1;
        }
		
		setSteeringAngle();
	}
	
	/// <summary>
	/// currentPosX eases toward posX at a rate of at least 1 per second, rising as an obstacle gets
	/// close: at forwardDist 6 the rate is 10 * (1 - 6/15) = 6.
	/// </summary>
	void followTheRoad(){
		RaycastHit hit;
		
		float distIgnorePosX=15;
		float controlDist=Mathf.Min(distIgnorePosX,forwardDist);
		currentPosX=Mathf.Lerp(currentPosX,posX,Mathf.Max(1,(10*(1-(controlDist/distIgnorePosX))))*Time.deltaTime);
		
		//DETECT SIDEBAR
		if(Physics.Raycast(trans.position+(Vector3.up*10)+(Vector3.forward*5),Vector3.right,out hit)){
			Vector3 posR=hit.point;
			
			float dist=hit.point.x-trans.position.x;
			
			if(dist>15 || dist<5){
				isNearToSidebar=true;
            }else{
				isNearToSidebar=false;
            }

			if(Physics.Raycast(trans.position+(Vector3.up*10)+(Vector3.forward*5),-Vector3.right,out hit)){
				Vector3 posL=hit.point;
				
				posVal=(posR.x+posL.x)/2;
				
				// For example, edges at x = -10 and 10, currentPosX = 1 and halfSizeX = 1 give an
				// aim point at x = 2.7.
				Vector3 nextPoint=trans.InverseTransformPoint(new Vector3(posVal+(currentPosX*(halfSizeX*2.7f)),trans.position.y,hit.point.z));
            
            	float steeringAngle_dir=(maxSteeringAngle)*(nextPoint.x/nextPoint.magnitude);
            
            	steeringAngle=steeringAngle_dir;  
            	setSteeringAngle();
            }
        }
	}
	
	/// <summary>
	/// ratio scales the distance thresholds with top speed. At maxVerticalSpeed 175, ratio is 0.5,
	/// so the car accelerates past a clear 15 units and brakes for obstacles nearer than 10.
	/// </summary>
	void driveControl(){
		
		float ratio=maxVerticalSpeed/350.0f;
			
		float controlDist=30;
		float dist=forwardDist;
		float ratioSpeed=Mathf.Min(dist,controlDist);
		
		float controlDist2=25;
		// How far the car is behind its goal point (player z + 15), capped at 25 and floored at
		// 0.01, so torque fades to almost nothing as the car reaches that point.
		float dist2=Mathf.Min(PlayerCarControl.currentZPos+torqueDist-trans.position.z,controlDist2);
		if(dist2<=0){dist2=0.01f;}
		
		// canFirst means the car is well past its goal point: 40 units, or 10 while the player
		// brakes. It then brakes fully instead of accelerating, and never in idle mode.
		bool canFirst=false;
		if((trans.position.z-(PlayerCarControl.currentZPos+torqueDist))>=40 && !isInIdleMode){
			canFirst=true;
		}
		
		if(((trans.position.z-(PlayerCarControl.currentZPos+torqueDist))>=10 && PlayerCarControl.isBreak && !isInIdleMode)){
			canFirst=true;
		}
		
		if(trans.position.z<PlayerCarControl.currentZPos+10){
			isInIdleMode=false;
		}
		
		// Accelerate when idle and below top speed, or when behind the camera. Otherwise
		// accelerate only if there is no slowdown, the car is below top speed and not past its
		// goal, and either the road is clear beyond 30 * ratio or the player is ahead and this car
		// rams from behind.
		if(isInIdleMode && currentSpeed<maxVerticalSpeed || 
		trans.position.z<=CameraControl.currentZPos || ((dist>((30*ratio)) || (forwardTag.Equals("Player") && isAggresive && canHitFromBack)) && (!isSlowdown && currentSpeed<maxVerticalSpeed && !canFirst)))
		{
			
			rlWheelCollider.brakeTorque=0;
			rrWheelCollider.brakeTorque=0;
			
			if(isInIdleMode){
				rlWheelCollider.motorTorque=200;
				rrWheelCollider.motorTorque=rlWheelCollider.motorTorque;
			}else{
		
				// With motorTorque 512 at half top speed, dist2 = 25 gives 512 * 1 * 0.5 = 256,
				// and dist2 = 5 gives about 51.
				float smoothTorqueForward=motorTorque*(dist2/controlDist2)*(1-(currentSpeed/maxVerticalSpeed));
				
				// Closing on the player within 30 cuts torque to a quarter.
				if(forwardTag.Equals("Player") && dist<30){
					smoothTorqueForward*=0.25f;
                }
				
				rlWheelCollider.motorTorque=smoothTorqueForward;
				rrWheelCollider.motorTorque=rlWheelCollider.motorTorque;
			}
			
			isVerticalMove=true;
			isBrake=false;

			stopLightMat.SetFloat("_Intensity",0.0f);
            
		}else{
			
			isVerticalMove=false;
			rlWheelCollider.motorTorque=0;
			rrWheelCollider.motorTorque=0;
			
			
			// Brake priority: an obstacle nearer than 20 * ratio scales the brake by closeness
			// (dist 5 gives 1000 * (1 - 5/30), about 833); otherwise slowdown gives 150, otherwise
			// canFirst gives the full 1000.
			if(dist<(((20*ratio))) || canFirst  || isSlowdown){
				
				if(dist<((20*ratio))){
					rlWheelCollider.brakeTorque=brakeTorque*(1-(ratioSpeed/controlDist));
					rrWheelCollider.brakeTorque=rlWheelCollider.brakeTorque;
				}else{
					if(isSlowdown){
						rlWheelCollider.brakeTorque=brakeTorque*0.15f;
						rrWheelCollider.brakeTorque=rlWheelCollider.brakeTorque;
						
						
					}
					else{
						if(canFirst){
							rlWheelCollider.brakeTorque=brakeTorque;
							rrWheelCollider.brakeTorque=rlWheelCollider.brakeTorque;
						}else{
							rlWheelCollider.brakeTorque=brakeTorque*0.5f;
							rrWheelCollider.brakeTorque=rlWheelCollider.brakeTorque;
						}
						
				
					}
				}
				
				isBrake=true;

				stopLightMat.SetFloat("_Intensity",3.0f);
            }else{
				// Neither accelerating nor braking: the car coasts with no torque.
				rlWheelCollider.brakeTorque=0;
				rrWheelCollider.brakeTorque=0;
				isBrake=false;

				stopLightMat.SetFloat("_Intensity",0.0f);
            }
		}
		
		// controlDist is 30 here, so offForceOnCurve always comes out as 1.
		float offForceOnCurve=Mathf.Max(0.25f,Mathf.Min(1,(100/controlDist)));
		
		if((Time.frameCount%2==0))
		{
			// Side checks run on even frames. posX changes by push * 20 * deltaTime * ratio, so a
			// push of 2 at 60 fps with ratio 0.5 moves the target 0.33 lane units.
			posX+=(checkForSides()*(20*offForceOnCurve))*Time.deltaTime*ratio;
		}
		
		if(Mathf.Abs(posX)>3){
			posX=3*Mathf.Sign(posX);
        }
		
		CloseThePlayer();
	}
	
	/// <summary>
	/// Outside idle mode, slowdown turns on only when the car is ahead of the player, faster than
	/// 50, aggressive and allowed by checkForSides. It stays on while the first three conditions
	/// hold, even after that permission is lost, and turns off as soon as any of them fails.
	/// </summary>
	void CloseThePlayer(){
        if (!isInIdleMode)
        {
            float dist = trans.position.z - PlayerCarControl.currentZPos;
            if (dist > 0 && currentSpeed > 50 && isAggresive)
            {
                if (isCanSlowdown)
                {
                    isSlowdown = true;
                }
            }
            else
            {
                isSlowdown = false;
            }
        }
	}
	
	/// <summary>
	/// Zeroes roll spin (angular z) whenever steering is non-zero, clamps the angle to the
	/// speed-dependent cap, and rotates the transform directly by that many degrees on each call.
	/// Below 5 units/s body speed no rotation happens, although steeringAngleFactor still reflects
	/// the clamped angle.
	/// </summary>
	void setSteeringAngle(){
		
		if(steeringAngle!=0){
		
			rigidbody.angularVelocity=new Vector3(rigidbody.angularVelocity.x,rigidbody.angularVelocity.y,0);
		}
		
		speedFactor=Mathf.Min(1,(currentSpeed/maxVerticalSpeed));
		
		float limitFactor=Mathf.Min(1,(currentSpeed/300));
		limitAngle=Mathf.Lerp(maxSteeringAngle,minSteeringAngle,limitFactor);
		
		steeringAngle=Mathf.Max(-limitAngle,Mathf.Min(limitAngle,steeringAngle));
		steeringAngleFactor=Mathf.Abs(steeringAngle)/limitAngle;
		
		if(rigidbody.velocity.magnitude<5){
			steeringAngle=0;
		}
		
		trans.Rotate(0,steeringAngle,0);
	}
	
	/// <summary>
	/// Reads each wheel's contact from its WheelCollider. For an airborne wheel, a 20-unit
	/// road-only ray from the wheel's bottom stores its height in that wheel's ground-height field
	/// for FixedUpdate.
	/// </summary>
	void checkGroundHit(){
		WheelHit whitHit;
        
        FL_ground=flWheelCollider.GetGroundHit(out whitHit);
		
		RaycastHit hit;
		if(!FL_ground){
			if(Physics.Raycast(flWheelCollider.transform.position+(Vector3.down*flWheelCollider.radius),Vector3.down,out hit,20,layerMask_Road)){
				FL_groundY=hit.distance;
        	}
		}
		FR_ground=frWheelCollider.GetGroundHit(out whitHit);
		if(!FR_ground){
			if(Physics.Raycast(frWheelCollider.transform.position+(Vector3.down*frWheelCollider.radius),Vector3.down,out hit,20,layerMask_Road)){
				FR_groundY=hit.distance;
        	}
		}
        
        RL_ground=rlWheelCollider.GetGroundHit(out whitHit);
		if(!RL_ground){
			if(Physics.Raycast(rlWheelCollider.transform.position+(Vector3.down*rlWheelCollider.radius),Vector3.down,out hit,20,layerMask_Road)){
				RL_groundY=hit.distance;
        		}
		}
		
        RR_ground=rrWheelCollider.GetGroundHit(out whitHit);
		if(!RR_ground){
			if(Physics.Raycast(rrWheelCollider.transform.position+(Vector3.down*rrWheelCollider.radius),Vector3.down,out hit,20,layerMask_Road)){
				RR_groundY=hit.distance;
        	}
		}
		
		// The shadow hides only when both front wheels are off the ground.
		if(!FL_ground && !FR_ground){
			shadow.renderer.enabled=false;
		}else{
			shadow.renderer.enabled=true;
		}
	}
	
	/// <summary>
	/// Reacts only to tags vehicle, Player, bigVehicle and police, and shows effects only while
	/// alive. Other hits spawn a small explosion parented to the car at the first contact point, 1
	/// unit above the car's base height, plus a sound. Player hits pause aggression for 2 seconds
	/// and spawn the big explosion only if none exists.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if(collision.transform.tag.Equals("vehicle") || collision.transform.tag.Equals("Player") || collision.transform.tag.Equals("bigVehicle") || collision.transform.tag.Equals("police")){
			
			isPreventVelocity=true;
			preventVelocityTimeout=0;
			
			if(!isDeath){
				if(!collision.transform.tag.Equals("Player")){
					GameObject effect1=(GameObject) Instantiate(smallExplosionEffectPrefab,new Vector3(collision.contacts[0].point.x,trans.position.y+1,collision.contacts[0].point.z),Quaternion.Euler(trans.eulerAngles));
					effect1.transform.parent=trans;
					
					if(GameData.IsSound){
						smallCrashSound.Play();
					}
				}else{
					if(collision.transform.tag.Equals("Player")){
						agressiveTimeCount=0;
						isAggresive=false;
					}
					
					if(!carExplosionEffect){
						carExplosionEffect=(GameObject) Instantiate(carExplosionEffectPrefab,new Vector3(collision.contacts[0].point.x,trans.position.y+1,collision.contacts[0].point.z),Quaternion.Euler(trans.eulerAngles));
						carExplosionEffect.transform.parent=trans;
						
						if(GameData.IsSound){
							crashSound.Play();
						}
					}
				}
			}
			
		}
	}
	
	/// <summary>
	/// Adds a new AudioSource to this GameObject on every call; Awake calls it twice.
	/// </summary>
	AudioSource addAudio(AudioClip clip, bool loop, bool playAwake, float vol) {
     	AudioSource newAudio = gameObject.AddComponent<AudioSource> ();
     	newAudio.clip = clip; 
     	newAudio.loop = loop;
     	newAudio.playOnAwake = playAwake;
     	newAudio.volume = vol; 
     	return newAudio;
     }
}
