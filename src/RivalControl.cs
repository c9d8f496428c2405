/*
 * Drives one AI rival car in a Unity race and animates it. Each Update first runs AIControl, which
 * sets a speed cap from the rival's position relative to the player. While the game is playing and
 * the rival is alive, AIControl also calls checkForForward every third frame, then driveControl
 * (which calls checkForSides every second frame to shift the lane offset posX), then
 * followTheRoad, which steers toward that offset through setSteeringAngle. The rest of Update,
 * FixedUpdate and OnCollisionEnter handle body tilt, wheel spin, particles, ground checks, pulling
 * airborne wheels down, and crashes. Start must have run first, because it caches the transform,
 * collider half sizes, ray offsets and brake light material that the later steps use.
 */
using UnityEngine;

public class RivalControl : MonoBehaviour {

    /// <summary>
    /// Shared by all rivals. OnDestroy lowers it and clamps it at zero.
    /// </summary>
    public static int rivalCount = 0;
    // The last frame in which a rival was ahead of the camera.
    private static int aheadFrame = -1;
    public float motorTorque = 10;
    /// <summary>
    /// Start overwrites this with 1000. driveControl scales it by how close the obstacle ahead is.
    /// </summary>
    public float brakeTorque = 60;
    /// <summary>
    /// AIControl recomputes this every frame as a multiple of PlayerCarControl.maxVerticalSpeed, so
    /// the inspector value does not last.
    /// </summary>
    public float maxVerticalSpeed = 50;
    /// <summary>
    /// setSteeringAngle blends from this limit at standstill down to minSteeringAngle at speed 300.
    /// </summary>
    public float maxSteeringAngle = 10f;
    public float minSteeringAngle = 0.25f;
    /// <summary>
    /// followTheRoad writes this and setSteeringAngle clamps it. It is then applied as a yaw of
    /// that many degrees per frame, and also drives the visual front wheel angle.
    /// </summary>
    public float steeringAngle = 0f;
    /// <summary>
    /// The current steering clamp set by setSteeringAngle. smokeControl treats anything beyond 75%
    /// of it as a hard turn.
    /// </summary>
    private float limitAngle = 0f;
    /// <summary>
    /// Holds |steeringAngle| / limitAngle, in the range 0..1. It skews the water spray between the
    /// left and right sides.
    /// </summary>
    private float steeringAngleFactor = 0f;
    public Transform carBody;
    public Transform shadow;
    /// <summary>
    /// Found in Start by its instance name. driveControl sets its _Intensity to 0 or 3.
    /// </summary>
    private Material stopLightMat;
    /// <summary>
    /// Smoothed body roll in degrees. Update clamps it to ±8.
    /// </summary>
    private float cBodyZRot = 0;
    private float cBodyTargetZRot = 0;
    public Transform frWheel;
    public Transform flWeel;
    public Transform rrWheel;
    public Transform rlWheel;
    public WheelCollider frWheelCollider;
    public WheelCollider flWheelCollider;
    public WheelCollider rrWheelCollider;
    public WheelCollider rlWheelCollider;
    public GameObject carExplosionEffectPrefab;
    public GameObject smallExplosionEffectPrefab;
    private Transform trans;
    /// <summary>
    /// Set by driveControl while accelerating. Update and the particle methods read it.
    /// </summary>
    private bool isVerticalMove = false;
    private bool isPreventVelocity = true;
    /// <summary>
    /// Set by driveControl while braking. It raises and pitches the body and turns on smoke on all
    /// four wheels.
    /// </summary>
    private bool isBrake = false;
    public float currentZPos = 0;
    /// <summary>
    /// Computed in Update from the rear-left wheel rpm. See the formula there.
    /// </summary>
    public float currentSpeed = 0;
    public float currentXAcce = 0;

    private float targetXAngle = 0;
    private float currentXAngle = 0;
    private float targetYPos = 0;
    private float currentYPos = 0;
    /// <summary>
    /// Holds currentSpeed / maxVerticalSpeed, capped at 1, and is written in setSteeringAngle.
    /// driveControl declares a local variable with the same name and a different meaning
    /// (maxVerticalSpeed / 350).
    /// </summary>
    private float speedFactor = 0;
    /// <summary>
    /// The body's resting local height. Update adds the brake lift and roll lift on top of it.
    /// </summary>
    private float initCarBodyY = 0;
    public ParticleSystem LF_smoke;
    public ParticleSystem RF_smoke;
    public ParticleSystem RL_smoke;
    public ParticleSystem RR_smoke;
    public ParticleSystem FL_water;
    public ParticleSystem FR_water;
    public ParticleSystem RL_water;
    public ParticleSystem RR_water;
    /// <summary>
    /// Set in driveControl: true while the rival is 150 or more units ahead of the player.
    /// AIControl uses it on the next frame to pick the speed cap.
    /// </summary>
    private bool isInIdleMode = true;

    private float torqueDist = 15;

    /// <summary>
    /// Half the BoxCollider's width and length, filled in Start. They set the ray offsets, lane
    /// spacing and the "gap wider than the car" test.
    /// </summary>
    private float halfSizeX = 0;
    private float halfSizeZ = 0;

    public Transform routeObj;

    /// <summary>
    /// Local offsets to the left and right edges at the front, middle and rear, one unit up.
    /// checkForSides rotates them with the car before casting sideways.
    /// </summary>
    private Vector3 rayLF = Vector3.zero;
    private Vector3 rayLM = Vector3.zero;
    private Vector3 rayLR = Vector3.zero;
    private Vector3 rayRF = Vector3.zero;
    private Vector3 rayRM = Vector3.zero;
    private Vector3 rayRR = Vector3.zero;

    public AudioClip crashClip;
    public AudioClip smallCrashClip;
    private AudioSource crashSound;
    private AudioSource smallCrashSound;
    public bool isDeath;
    /// <summary>
    /// Counts hits from the Player. Reaching maxCrashCount kills the rival in OnCollisionEnter.
    /// </summary>
    public float crashCount = 0;
    public float maxCrashCount = 3;

    /// <summary>
    /// Bitmask of the vehicle, player, bigVehicle, police and rival layers. checkForForward and
    /// checkForSides use it.
    /// </summary>
    private int layerMask_VehiclePlayer;
    private int layerMask_VehiclePlayerSideBarrier;
    /// <summary>
    /// These three hold layer indices rather than bitmasks, because Physics.IgnoreLayerCollision
    /// takes indices.
    /// </summary>
    private int layerMask_vehicle;
    private int layerMask_bigVehicle;
    private int layerMask_rival;

    private float preventVelocityTimeout = 0;
    private int layerMask_Road;
    private float currentVelocityMagnitude = 0;

    /// <summary>
    /// The position and tag of the closest hit found by checkForForward. They keep their old values
    /// when no ray hits.
    /// </summary>
    private Vector3 forwardPosition = Vector3.zero;
    private string forwardTag = string.Empty;
    /// <summary>
    /// Refreshed every third frame from checkForForward, which returns 9999 when nothing is ahead
    /// within 100 units.
    /// </summary>
    private float forwardDist = 999;
    /// <summary>
    /// Seconds spent continuously airborne or far behind the player. After 5 seconds the rival
    /// dies.
    /// </summary>
    private float dieTimeout = 0;

    /// <summary>
    /// Desired lane offset, clamped to -3..3, where positive means toward +x. followTheRoad
    /// multiplies the smoothed copy currentPosX by 2.7 × halfSizeX and adds the result to the road
    /// centre posVal.
    /// </summary>
    private float posX = 0;
    private float currentPosX = 0;
    private float posVal = 0;
    private bool isControlledFollowPlayer = false;
    private bool isFollowPlayerByBack = false;
    private bool isNearToSidebar = false;
    private GameObject carExplosionEffect;

    void Awake() {
        // The volumes are fixed from GameData.SoundLevel when the sources are created, so later
        // changes to that level do not reach these sources.
        this.crashSound = addAudio(this.crashClip, false, false, 0.5f * GameData.SoundLevel);
        this.smallCrashSound = addAudio(this.smallCrashClip, false, false, 0.15f * GameData.SoundLevel);

        // Bitmask for the road layer. checkGroundHit uses it to measure how high airborne wheels
        // are.
        layerMask_Road = (1 << LayerMask.NameToLayer("road"));
    }

    void Start() {
        crashCount = 0;
        // Adding the shifted bits works as a bitwise OR as long as each name maps to a different
        // layer.
        this.layerMask_VehiclePlayer = (1 << LayerMask.NameToLayer("vehicle")) + (1 << LayerMask.NameToLayer("player")) + (1 << LayerMask.NameToLayer("bigVehicle")) + (1 << LayerMask.NameToLayer("police")) + (1 << LayerMask.NameToLayer("rival"));
        this.layerMask_VehiclePlayerSideBarrier = this.layerMask_VehiclePlayer + (1 << LayerMask.NameToLayer("sideBarrier"));
        this.layerMask_vehicle = LayerMask.NameToLayer("vehicle");
        this.layerMask_bigVehicle = LayerMask.NameToLayer("bigVehicle");
        this.layerMask_rival = LayerMask.NameToLayer("rival");

        this.isInIdleMode = true;
        // These override the inspector values for motorTorque and brakeTorque.
        motorTorque = 512;
        this.brakeTorque = 1000;
        this.trans = this.transform;
        // Moves the centre of mass 0.9 units below its default, which makes the car harder to tip
        // over.
        this.rigidbody.centerOfMass += new Vector3(0, -0.9f, 0);

        this.initCarBodyY = this.carBody.localPosition.y;
        // The object's collider must be a BoxCollider, or this cast throws.
        this.halfSizeX = ((BoxCollider)this.gameObject.collider).size.x / 2;
        this.halfSizeZ = ((BoxCollider)this.gameObject.collider).size.z / 2;

        // Example: with halfSizeX 1 and halfSizeZ 2, rayLF is (-1, 1, 2), the left-front corner
        // lifted one unit.
        this.rayLF = Vector3.left * this.halfSizeX + Vector3.forward * this.halfSizeZ + Vector3.up;
        this.rayLM = Vector3.left * this.halfSizeX + Vector3.up;
        this.rayLR = Vector3.left * this.halfSizeX + Vector3.back * this.halfSizeZ + Vector3.up;

        this.rayRF = Vector3.right * this.halfSizeX + Vector3.forward * this.halfSizeZ + Vector3.up;
        this.rayRM = Vector3.right * this.halfSizeX + Vector3.up;
        this.rayRR = Vector3.right * this.halfSizeX + Vector3.back * this.halfSizeZ + Vector3.up;

        // Searches every child renderer for the brake light material. The last match wins.
        // driveControl calls SetFloat on stopLightMat without a check, so at least one renderer
        // must carry this material.
        MeshRenderer[] meshRs = this.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRs.Length; i++) {
            for (int j = 0; j < meshRs[i].materials.Length; j++) {
                if (meshRs[i].materials[j].name.Equals("backLightTexture (Instance)")) {
                    this.stopLightMat = meshRs[i].sharedMaterials[j];
                }
            }
        }
    }

    void OnDestroy() {
        // The clamp keeps the shared count from going below zero.
        RivalControl.rivalCount--;
        if (RivalControl.rivalCount < 0) {
            RivalControl.rivalCount = 0;
        }
    }

    void FixedUpdate() {
        // Runs only while playing and alive. Each airborne wheel gets a downward velocity change
        // of 10 × its last measured height, applied at that wheel. Example: a wheel 0.5 above the
        // road gets 5 units/s each physics step. The heights come from checkGroundHit in Update,
        // so they can be a frame old.
        if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY && !this.isDeath) {
            float _force = 10;
            if (!FL_ground) {
                float dist = FL_groundY;
                this.rigidbody.AddForceAtPosition(Vector3.down * (_force * dist), this.flWheelCollider.transform.position, ForceMode.VelocityChange);
            }
            if (!FR_ground) {
                float dist = FR_groundY;
                this.rigidbody.AddForceAtPosition(Vector3.down * (_force * dist), this.frWheelCollider.transform.position, ForceMode.VelocityChange);
            }
            if (!RL_ground) {
                float dist = RL_groundY;
                this.rigidbody.AddForceAtPosition(Vector3.down * (_force * dist), this.rlWheelCollider.transform.position, ForceMode.VelocityChange);
            }
            if (!RR_ground) {
                float dist = RR_groundY;
                this.rigidbody.AddForceAtPosition(Vector3.down * (_force * dist), this.rrWheelCollider.transform.position, ForceMode.VelocityChange);
            }
        }
    }

    void Update() {
        // AIControl runs before checkGroundHit below, so its steering step sees the ground flags
        // from the previous frame.
        this.AIControl();

        if (isDeath) {
            // Dead rivals are removed once they fall 30 units behind the player.
            if (this.trans.position.z < PlayerCarControl.currentPos.z - 30) {
                DestroyObject(this.gameObject);
            }
        }

        // The timer only grows while all four wheels are off the ground, or while the rival is
        // more than 150 behind the player. Any frame that meets neither condition resets it to
        // zero.
        if ((!FL_ground && !FR_ground && !RL_ground && !RR_ground) || this.trans.position.z < PlayerCarControl.currentPos.z - 150) {
            dieTimeout += Time.deltaTime;
            if (dieTimeout > 5) {
                this.isDeath = true;
            }
        } else {
            dieTimeout = 0;
        }

        if (GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY && !this.isDeath) {
            if (!audio.isPlaying) {
                audio.Play();
            }
        } else {
            if (audio.isPlaying) {
                audio.Stop();
            }
        }
        // Location 2 uses water spray. Every other location uses tyre smoke.
        if (GameData.SELECTED_LOCATION == 2) {
            this.waterControl();
        } else {
            this.smokeControl();
        }

        this.checkGroundHit();
        // Accelerating pitches the body by up to -3 degrees at low speed. Braking pitches it by +5
        // × speedFactor and lifts it by 0.2 × speedFactor. Example: braking at speedFactor 0.5
        // gives 2.5 degrees and a lift of 0.1.
        if (isVerticalMove) {
            this.targetXAngle = -3 * (1 - this.speedFactor);
            this.targetYPos = 0;
        } else {
            if (this.isBrake) {
                this.targetXAngle = 5 * this.speedFactor;
                this.targetYPos = 0.2f * this.speedFactor;
            } else {
                this.targetXAngle = 0;
                this.targetYPos = 0;
            }
        }
        // Exponential smoothing. At 60 fps, 8 × deltaTime is about 0.13, so each frame closes
        // roughly 13% of the remaining gap.
        this.currentXAngle = Mathf.Lerp(this.currentXAngle, this.targetXAngle, 8 * Time.deltaTime);
        this.currentYPos = Mathf.Lerp(this.currentYPos, this.targetYPos, 8 * Time.deltaTime);
        this.cBodyZRot = Mathf.Lerp(this.cBodyZRot, this.cBodyTargetZRot * 3, 8 * Time.deltaTime);
        // Roll is clamped to ±8 degrees, cut to a quarter for camera type 2, and zeroed below
        // speed 10.
        this.cBodyZRot = Mathf.Max(-8, Mathf.Min(8, this.cBodyZRot));
        if (GameData.CAMERA_TYPE == 2) {
            this.cBodyZRot *= 0.25f;
        }
        if (this.currentSpeed < 10) {
            this.cBodyZRot = 0;
        }
        // The body rises by 0.01 per degree of roll, so an 8 degree lean lifts it by 0.08.
        this.carBody.localPosition = new Vector3(this.carBody.localPosition.x, this.initCarBodyY + this.currentYPos + Mathf.Abs(this.cBodyZRot * 0.01f), this.carBody.localPosition.z);
        // Roll and pitch are written in two steps. Each step reads back the other Euler
        // components.
        this.carBody.localEulerAngles = new Vector3(this.carBody.localEulerAngles.x, this.carBody.localEulerAngles.y, this.cBodyZRot);
        this.carBody.localEulerAngles = new Vector3(this.currentXAngle, this.carBody.localEulerAngles.y, this.carBody.localEulerAngles.z);

        // rpm / 60 × 360 × deltaTime gives the degrees turned this frame. Example: 600 rpm at 60
        // fps is 60 degrees. The right-side visuals use the front-right rpm and the left-side
        // visuals use the front-left rpm.
        float rotateFactorY = this.frWheelCollider.rpm / 60 * 360 * Time.deltaTime;
        float flRotateVal = this.flWheelCollider.rpm / 60 * 360 * Time.deltaTime;

        this.frWheel.Rotate(rotateFactorY, 0, 0, Space.Self);
        this.flWeel.Rotate(flRotateVal, 0, 0, Space.Self);

        this.rrWheel.Rotate(rotateFactorY, 0, 0, Space.Self);
        this.rlWheel.Rotate(flRotateVal, 0, 0, Space.Self);

        // The visual front wheel yaw is five times the physics steering angle.
        this.frWheel.localEulerAngles = new Vector3(this.frWheel.localEulerAngles.x, steeringAngle * 5 - this.frWheel.localEulerAngles.z, this.frWheel.localEulerAngles.z);
        this.flWeel.localEulerAngles = new Vector3(this.flWeel.localEulerAngles.x, steeringAngle * 5 - this.flWeel.localEulerAngles.z, this.flWeel.localEulerAngles.z);

        this.currentZPos = this.transform.position.z;

        // Circumference × rpm × 60 / 1000 is km/h if the radius is in metres. Example: radius 0.35
        // and 1000 rpm gives 2.199 × 60000 / 1000 ≈ 132.
        this.currentSpeed = Mathf.Round(2f * Mathf.PI * this.rlWheelCollider.radius * this.rlWheelCollider.rpm * 60 / 1000);

        // Rivals add to the shared InGameStatics speed and distance totals. Speeds of 150 or more
        // also count toward distanceInHighSpeed.
        if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
            this.currentVelocityMagnitude = this.rigidbody.velocity.magnitude;
            if (InGameStatics.maxSpeed < this.currentSpeed) {
                InGameStatics.maxSpeed = this.currentSpeed;
            }

            InGameStatics.distance += this.currentSpeed * Time.deltaTime / 1000;
            if (this.currentSpeed >= 150) {
                InGameStatics.distanceInHighSpeed += this.currentSpeed * Time.deltaTime / 1000;
            }
        }
    }

    private void smokeControl() {
        if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
            // Lifetime runs from 0.5 at rest down to a floor of 0.1. The emission rate runs from
            // 30 to 80 as speedFactor goes from 0 to 1.
            LF_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1 - speedFactor));
            RF_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1 - speedFactor));
            RL_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1 - speedFactor));
            RR_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1 - speedFactor));
            LF_smoke.emissionRate = 30 + 50 * this.speedFactor;
            RF_smoke.emissionRate = 30 + 50 * this.speedFactor;
            RL_smoke.emissionRate = 30 + 50 * this.speedFactor;
            RR_smoke.emissionRate = 30 + 50 * this.speedFactor;
            // Accelerating below speed 40 turns on only the rear emitters and leaves the front
            // ones as they were. Braking above speed 20 turns on all four.
            if ((this.isBrake && this.currentSpeed > 20) || (this.isVerticalMove && this.currentSpeed < 40)) {
                if (this.isVerticalMove) {
                    RL_smoke.enableEmission = true;
                    RR_smoke.enableEmission = true;
                }
                if (this.isBrake) {
                    LF_smoke.enableEmission = true;
                    RF_smoke.enableEmission = true;
                    RL_smoke.enableEmission = true;
                    RR_smoke.enableEmission = true;
                }
            } else {

                // Outside those cases all emitters go off. A hard turn, beyond 75% of limitAngle,
                // then re-enables one front emitter: right-front for negative steering, left-front
                // otherwise.
                LF_smoke.enableEmission = false;
                RF_smoke.enableEmission = false;
                RL_smoke.enableEmission = false;
                RR_smoke.enableEmission = false;

                if (Mathf.Abs(this.steeringAngle) > this.limitAngle * 0.75f) {
                    if (this.steeringAngle < 0) {
                        LF_smoke.enableEmission = false;
                        RF_smoke.enableEmission = true;
                    } else {
                        LF_smoke.enableEmission = true;
                        RF_smoke.enableEmission = false;
                    }
                } else {
                    LF_smoke.enableEmission = false;
                    RF_smoke.enableEmission = false;
                }
            }
            // An airborne wheel never emits, whatever was decided above.
            if (!FL_ground) {
                this.LF_smoke.enableEmission = false;
            }
            if (!FR_ground) {
                this.RF_smoke.enableEmission = false;
            }
            if (!RL_ground) {
                this.RL_smoke.enableEmission = false;
            }
            if (!RR_ground) {
                this.RR_smoke.enableEmission = false;
            }
        } else {
            LF_smoke.enableEmission = false;
            RF_smoke.enableEmission = false;
            RL_smoke.enableEmission = false;
            RR_smoke.enableEmission = false;
        }
    }

    private void waterControl() {
        // Spray only while playing and faster than speed 5.
        if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY && this.currentSpeed > 5) {
            FL_water.enableEmission = true;
            FR_water.enableEmission = true;
            RL_water.enableEmission = true;
            RR_water.enableEmission = true;

            float additionalVal = 0;
            // Accelerating below speed 40 gives a fixed 0.5 lifetime and lowers the gravity
            // modifier by 5.
            if (this.isVerticalMove && this.currentSpeed < 40) {
                additionalVal = -5;
                FL_water.startLifetime = 0.5f;
                FR_water.startLifetime = 0.5f;
                RL_water.startLifetime = 0.5f;
                RR_water.startLifetime = 0.5f;
            } else {
                FL_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
                FR_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
                RL_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
                RR_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
            }
            // Falls from 10 at rest to the floor of 4, which is reached at speedFactor 0.6.
            float forceVal = Mathf.Max(4, 10 * (1 - speedFactor));

            float leftVal = 0;
            float rightVal = 0;
            // Steering shifts ±2 × steeringAngleFactor between the sides, and zero steering takes
            // the else branch. Example: steering left with factor 0.5 gives the left wheels
            // forceVal + 1 and the right wheels forceVal - 1. The rear wheels get half.
            if (this.steeringAngle < 0) {
                leftVal = 2 * this.steeringAngleFactor;
                rightVal = -2 * this.steeringAngleFactor;
            } else {
                rightVal = 2 * this.steeringAngleFactor;
                leftVal = -2 * this.steeringAngleFactor;
            }

            this.FL_water.gravityModifier = forceVal + leftVal + additionalVal;
            this.FR_water.gravityModifier = forceVal + rightVal + additionalVal;
            this.RL_water.gravityModifier = (forceVal + leftVal + additionalVal) * 0.5f;
            this.RR_water.gravityModifier = (forceVal + rightVal + additionalVal) * 0.5f;

            if (!FL_ground) {
                this.FL_water.enableEmission = false;
            }
            if (!FR_ground) {
                this.FR_water.enableEmission = false;
            }
            if (!RL_ground) {
                this.RL_water.enableEmission = false;
            }
            if (!RR_ground) {
                this.RR_water.enableEmission = false;
            }
        } else {
            this.FL_water.enableEmission = false;
            this.FR_water.enableEmission = false;
            this.RL_water.enableEmission = false;
            this.RR_water.enableEmission = false;
        }
    }

    /// <summary>
    /// Casts three rays along routeObj's forward direction from its right edge, left edge and
    /// centre, one unit up, up to 100 units, against vehicle and player layers. It keeps the
    /// nearest hit's distance, position and tag. It returns 9999 if none hit.
    /// </summary>
    private float checkForForward() {
        RaycastHit hit;
        float distVal = 9999;
        if (Physics.Raycast(this.routeObj.position + Vector3.up + this.routeObj.TransformDirection(Vector3.right * this.halfSizeX), this.routeObj.TransformDirection(Vector3.forward * 0.15f), out hit, 100, this.layerMask_VehiclePlayer)) {
            distVal = hit.distance;
            this.forwardPosition = hit.transform.position;
            this.forwardTag = hit.transform.tag;
        }
        if (Physics.Raycast(this.routeObj.position + Vector3.up - this.routeObj.TransformDirection(Vector3.right * this.halfSizeX), this.routeObj.TransformDirection(Vector3.forward * 0.15f), out hit, 100, this.layerMask_VehiclePlayer) && distVal > hit.distance) {
            distVal = hit.distance;
            this.forwardPosition = hit.transform.position;
            this.forwardTag = hit.transform.tag;
        }
        if (Physics.Raycast(this.routeObj.position + Vector3.up, this.routeObj.TransformDirection(Vector3.forward * 0.15f), out hit, 100, this.layerMask_VehiclePlayer) && distVal > hit.distance) {
            distVal = hit.distance;
            this.forwardPosition = hit.transform.position;
            this.forwardTag = hit.transform.tag;
        }

        return distVal;
    }

    /// <summary>
    /// Returns a signed push for posX: positive moves toward +x, negative toward -x. The side rays
    /// are cast along world left and right from the rotated edge offsets, up to 20 units. Each side
    /// keeps its nearest hit, and a rear ray that hits the Player pushes away from that side.
    /// </summary>
    private float checkForSides() {
        RaycastHit hit;
        bool leftFlag = true;
        bool rightFlag = true;

        float returnOnj = 0;
        float distLVal = 999;
        float distRVal = 999;

        float sideCheckDist = 20;

        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayLF), Vector3.left * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distLVal) {
                distLVal = hit.distance;
            }
        }
        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayLM), Vector3.left * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distLVal) {
                distLVal = hit.distance;
            }
        }
        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayLR), Vector3.left * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distLVal) {
                distLVal = hit.distance;
            }
            if (hit.transform.tag.Equals("Player")) {
                returnOnj++;
            }
        }

        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayRF), Vector3.right * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distRVal) {
                distRVal = hit.distance;
            }
        }
        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayRM), Vector3.right * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distRVal) {
                distRVal = hit.distance;
            }
        }
        if (Physics.Raycast(this.trans.position + this.trans.TransformDirection(this.rayRR), Vector3.right * 0.2f, out hit, sideCheckDist, this.layerMask_VehiclePlayerSideBarrier)) {
            if (hit.distance < distRVal) {
                distRVal = hit.distance;
            }
            if (hit.transform.tag.Equals("Player")) {
                returnOnj--;
            }
        }

        // A side counts as blocked when its nearest hit is closer than the car's full width.
        if (distLVal < this.halfSizeX * 2) {
            leftFlag = false;
        }
        if (distRVal < this.halfSizeX * 2) {
            rightFlag = false;
        }

        float fRightValFinal = 999;
        float fLeftValFinal = 999;
        // Two forward rays, up to 50 units, offset three half-widths to either side. The ray
        // offset toward +x stores into fLeftValFinal, and the one offset toward -x into
        // fRightValFinal. A miss leaves 999.
        if (Physics.Raycast(this.routeObj.position + Vector3.up + this.trans.TransformDirection(Vector3.right * (this.halfSizeX * 3)), this.trans.TransformDirection(Vector3.forward * 0.15f), out hit, 50, this.layerMask_VehiclePlayer)) {
            fLeftValFinal = hit.distance;
        }
        if (Physics.Raycast(this.routeObj.position + Vector3.up - this.trans.TransformDirection(Vector3.right * (this.halfSizeX * 3)), this.trans.TransformDirection(Vector3.forward * 0.15f), out hit, 50, this.layerMask_VehiclePlayer)) {
            fRightValFinal = hit.distance;
        }
        float playerX = this.trans.InverseTransformPoint(PlayerCarControl.currentPos).x;
        // With an obstacle within 40, the push goes toward the offset ray that runs farther before
        // hitting. Example: fLeftValFinal 999 and fRightValFinal 12 gives +1. On a tie, including
        // both missing, the push goes away from the side the obstacle ahead is on, unless that
        // side is blocked or the player is close behind on it.
        if (this.forwardDist < 40) {
            if (fRightValFinal < fLeftValFinal) {
                returnOnj += 1;
            } else if (fRightValFinal > fLeftValFinal) {
                returnOnj += -1;
            } else {
                float ff = this.trans.InverseTransformPoint(this.forwardPosition).x;
                if (ff >= 0) {
                    if (leftFlag) {
                        if (PlayerCarControl.currentPos.z < this.trans.position.z && Vector3.Distance(PlayerCarControl.currentPos, this.trans.position) < 15 && playerX < 0) {
                            returnOnj += 1;
                        } else {
                            returnOnj += -1;
                        }
                    } else {
                        returnOnj += 1;
                    }
                } else {
                    if (rightFlag) {
                        if (PlayerCarControl.currentPos.z < this.trans.position.z && Vector3.Distance(PlayerCarControl.currentPos, this.trans.position) < 15 && playerX > 0) {
                            returnOnj += -1;
                        } else {
                            returnOnj += 1;
                        }
                    } else {
                        returnOnj += -1;
                    }
                }
            }
        } else {
            // With nothing near ahead, a player 0 to 20 units behind and within 1 unit laterally
            // triggers a strong ±3 push toward the side with the farther side hit.
            float zValFinalDist = this.trans.position.z - PlayerCarControl.currentPos.z;
            if (zValFinalDist > 0 && zValFinalDist < 20 && Mathf.Abs(playerX) < 1) {
                if (distLVal < distRVal) {
                    returnOnj += 3;
                } else {
                    returnOnj += -3;
                }
            }
        }

        return returnOnj;
    }

    private void AIControl() {

        // While no rival is ahead of the camera's z (in this frame or the last, whatever the
        // rivals' update order), collisions between the rival layer and the vehicle and bigVehicle
        // layers are switched off. This is a setting on the layers, so it affects every rival at
        // once. The current state is checked first so the setting changes only on a transition,
        // not every frame.
        if (this.transform.position.z > CameraControl.currentZPos) {
            RivalControl.aheadFrame = Time.frameCount;
        }
        if (RivalControl.aheadFrame < Time.frameCount - 1) {
            if (!Physics.GetIgnoreLayerCollision(this.layerMask_rival, this.layerMask_vehicle)) {
                Physics.IgnoreLayerCollision(this.layerMask_rival, this.layerMask_vehicle, true);
                Physics.IgnoreLayerCollision(this.layerMask_rival, this.layerMask_bigVehicle, true);
            }
        } else {
            if (Physics.GetIgnoreLayerCollision(this.layerMask_rival, this.layerMask_vehicle)) {
                Physics.IgnoreLayerCollision(this.layerMask_rival, this.layerMask_vehicle, false);
                Physics.IgnoreLayerCollision(this.layerMask_rival, this.layerMask_bigVehicle, false);
            }
        }

        // Speed caps relative to the player's maximum: 0.65× when idle, 1.5× when more than 50
        // behind, 1.25× when behind, and 0.85× when ahead.
        if (this.isInIdleMode) {
            this.maxVerticalSpeed = PlayerCarControl.maxVerticalSpeed * 0.65f;
        } else {
            if (this.trans.position.z < PlayerCarControl.currentZPos - 50) {
                this.maxVerticalSpeed = PlayerCarControl.maxVerticalSpeed * 1.5f;
            } else if (this.trans.position.z < PlayerCarControl.currentZPos) {
                this.maxVerticalSpeed = PlayerCarControl.maxVerticalSpeed * 1.25f;
            } else {
                this.maxVerticalSpeed = PlayerCarControl.maxVerticalSpeed * 0.85f;
            }
        }

        // When dead or not playing, the motor is cut and the rear wheels brake at 250.
        if (this.isDeath || GameStates.CURRENT_GAME_STATE != GameStates.GAME_STATE_PLAY) {
            this.rlWheelCollider.motorTorque = 0;
            this.rrWheelCollider.motorTorque = 0;
            this.rlWheelCollider.brakeTorque = 250;
            this.rrWheelCollider.brakeTorque = 250;
            // While dead, the rival publishes its position to CameraControl and drives posX toward
            // the side away from the player at 50 per second, clamped to ±3.
            if (this.isDeath) {
                CameraControl.rivalPosition = this.trans.position;
                float playerXVal = this.trans.InverseTransformPoint(PlayerCarControl.currentPos).x;
                if (playerXVal < 0) {
                    this.posX += 50 * Time.deltaTime;
                } else {
                    this.posX -= 50 * Time.deltaTime;
                }
                if (Mathf.Abs(this.posX) > 3) {
                    this.posX = 3 * Mathf.Sign(this.posX);
                }
            }
            // Objects on the police2 layer are destroyed once 20 units behind the camera.
            if (this.trans.position.z < CameraControl.currentZPos - 20 && this.gameObject.layer == LayerMask.NameToLayer("police2")) {
                DestroyObject(this.gameObject);
            }
        } else {
            // The forward check runs every third frame, so forwardDist can be two frames old.
            if (Time.frameCount % 3 == 0) {
                this.forwardDist = this.checkForForward();

            }
            this.driveControl();
            this.followTheRoad();
        }
    }

    private void followTheRoad() {
        RaycastHit rayLeftHit;
        float cacheDist = 15;
        // The lateral smoothing rate is max(1, 10 × (1 - min(15, forwardDist) / 15)). Example: an
        // obstacle at 3 gives rate 8, and anything at 13.5 or farther gives rate 1. Closer
        // obstacles make lane changes faster.
        float currentAvoidXFactor = Mathf.Min(cacheDist, this.forwardDist);
        this.currentPosX = Mathf.Lerp(this.currentPosX, this.posX, Mathf.Max(1, 10 * (1 - currentAvoidXFactor / cacheDist)) * Time.deltaTime);
        // Unmasked rays from 10 units up and 5 units ahead toward +x and -x find the first
        // collider on each side. Their midpoint posVal is taken as the road centre. If either ray
        // misses, steeringAngle keeps its previous value and setSteeringAngle is not called.
        if (Physics.Raycast(this.trans.position + Vector3.up * 10 + Vector3.forward * 5, Vector3.right, out rayLeftHit)) {
            Vector3 XVector = rayLeftHit.point;
            float fff = rayLeftHit.point.x - this.trans.position.x;
            // Sets isNearToSidebar when the +x hit is closer than 5 or farther than 15.
            if (fff > 15 || fff < 5) {
                this.isNearToSidebar = true;
            } else {
                this.isNearToSidebar = false;
            }
            RaycastHit rayRightHit;
            if (Physics.Raycast(this.trans.position + Vector3.up * 10 + Vector3.forward * 5, Vector3.left, out rayRightHit)) {
                Vector3 ZVector = rayRightHit.point;
                this.posVal = (XVector.x + ZVector.x) / 2;

                // The target lies currentPosX × 2.7 × halfSizeX from the centre. Example:
                // halfSizeX 1 and posX 3 put it 8.1 units toward +x.
                Vector3 targetVector = this.trans.InverseTransformPoint(new Vector3(posVal + this.currentPosX * (this.halfSizeX * 2.7f), this.trans.position.y, rayRightHit.point.z));

                // The steering is maxSteeringAngle times the target's local x over its distance,
                // which is the sine of its bearing. Example: a point 5 ahead and 1 across gives 10
                // × 1/5.1 ≈ 1.96.
                float val = this.maxSteeringAngle * (targetVector.x / targetVector.magnitude);
                this.steeringAngle = val;
                this.setSteeringAngle();
            }
        }
    }

    private void driveControl() {
        // Example: a cap of 250 gives 250/350 ≈ 0.714, so braking starts when an obstacle is
        // nearer than 20 × 0.714 ≈ 14.3.
        float speedFactor = this.maxVerticalSpeed / 350;
        float maxZCheckDist = 30;
        float forwardCheckValue = this.forwardDist;
        float currentCheckValue = Mathf.Min(forwardCheckValue, maxZCheckDist);

        if (this.trans.position.z < PlayerCarControl.currentZPos + 150) {
            isInIdleMode = false;
        } else {
            isInIdleMode = true;
        }

        // Accelerates only below the cap and with the path clear beyond the braking distance. Rear
        // motor torque is a quarter of the cap, and the brakes are released.
        if (this.currentSpeed < this.maxVerticalSpeed && forwardCheckValue > 20 * speedFactor) {
            rlWheelCollider.brakeTorque = 0;
            rrWheelCollider.brakeTorque = 0;
            rlWheelCollider.motorTorque = this.maxVerticalSpeed * 0.25f;
            rrWheelCollider.motorTorque = rlWheelCollider.motorTorque;
            this.isVerticalMove = true;
            this.isBrake = false;
            this.stopLightMat.SetFloat("_Intensity", 0);
        } else {
            this.isVerticalMove = false;
            rlWheelCollider.motorTorque = 0;
            rrWheelCollider.motorTorque = 0;
            // Brake torque grows as the obstacle gets closer: brakeTorque × (1 - min(forwardDist,
            // 30)/30). Example: at 6 units that is 1000 × 0.8 = 800.
            if (forwardCheckValue < 20 * speedFactor) {
                if (forwardCheckValue < 20 * speedFactor) {
                    rlWheelCollider.brakeTorque = this.brakeTorque * (1 - currentCheckValue / maxZCheckDist);
                    rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
                } else {
                    rlWheelCollider.brakeTorque = this.brakeTorque * 0.5f;
                    rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
                }
                this.isBrake = true;
                this.stopLightMat.SetFloat("_Intensity", 3);
            } else {
                rlWheelCollider.brakeTorque = 0;
                rrWheelCollider.brakeTorque = 0;
                this.isBrake = false;
                this.stopLightMat.SetFloat("_Intensity", 0);
            }
        }

        // Computes 100 / forwardDist clamped to 0.25..1. Anything within 100 gives full strength,
        // and no hit (9999) gives 0.25.
        float avoidForceFactor = Mathf.Max(0.25f, Mathf.Min(1, 100 / forwardCheckValue));
        // The side check runs every second frame. Its push is scaled by time, obstacle nearness
        // and the cap, and posX stays within ±3.
        if (Time.frameCount % 2 == 0f) {
            this.posX += this.checkForSides() * (20 * avoidForceFactor) * Time.deltaTime * speedFactor;
        }
        if (Mathf.Abs(this.posX) > 3) {
            this.posX = 3 * Mathf.Sign(this.posX);
        }
    }

    private void setSteeringAngle() {
        // Skips steering entirely when both front wheels were airborne at the last ground check.
        if (!this.FL_ground && !this.FR_ground) {
            return;
        }

        // Any steering zeroes the roll (z) angular velocity so turning does not tip the car.
        if (this.steeringAngle != 0) {
            this.rigidbody.angularVelocity = new Vector3(this.rigidbody.angularVelocity.x, this.rigidbody.angularVelocity.y, 0);
        }
        this.speedFactor = Mathf.Min(1, this.currentSpeed / this.maxVerticalSpeed);
        float fff = Mathf.Min(1, this.currentSpeed / 300);
        // The limit blends from maxSteeringAngle down to minSteeringAngle as speed goes from 0 to
        // 300. Example: at speed 150 with the defaults, (10 + 0.25)/2 = 5.125.
        this.limitAngle = Mathf.Lerp(this.maxSteeringAngle, this.minSteeringAngle, fff);
        this.steeringAngle = Mathf.Max(-limitAngle, Mathf.Min(limitAngle, this.steeringAngle));
        // The factor is computed before the low-speed zeroing, so the spray can still skew while
        // the car stands still.
        this.steeringAngleFactor = Mathf.Abs(this.steeringAngle) / this.limitAngle;
        if (this.rigidbody.velocity.magnitude < 5) {
            this.steeringAngle = 0;
        }
        // Turns the transform directly by steeringAngle degrees on each call, once per frame, with
        // no deltaTime scaling.
        trans.Rotate(0, this.steeringAngle, 0);
    }

    /// <summary>
    /// Filled in by checkGroundHit. The height fields are written only when the downward ray hits
    /// road, so they keep their last value otherwise.
    /// </summary>
    private bool FL_ground = false;
    private bool FR_ground = false;
    private bool RL_ground = false;
    private bool RR_ground = false;
    private float FL_groundY = 0;
    private float FR_groundY = 0;
    private float RL_groundY = 0;
    private float RR_groundY = 0;

    private void checkGroundHit() {
        WheelHit hit;

        FL_ground = flWheelCollider.GetGroundHit(out hit);
        RaycastHit hit2;
        // Measures from the bottom of the wheel down to road, within 20 units, only when the wheel
        // collider reports no contact.
        if (!FL_ground && Physics.Raycast(flWheelCollider.transform.position + Vector3.down * flWheelCollider.radius, Vector3.down, out hit2, 20, layerMask_Road)) {
            this.FL_groundY = hit2.distance;
        }

        FR_ground = frWheelCollider.GetGroundHit(out hit);
        if (!FR_ground && Physics.Raycast(frWheelCollider.transform.position + Vector3.down * frWheelCollider.radius, Vector3.down, out hit2, 20, layerMask_Road)) {
            this.FR_groundY = hit2.distance;
        }
        RL_ground = rlWheelCollider.GetGroundHit(out hit);
        if (!RL_ground && Physics.Raycast(rlWheelCollider.transform.position + Vector3.down * rlWheelCollider.radius, Vector3.down, out hit2, 20, layerMask_Road)) {
            this.RL_groundY = hit2.distance;
        }
        RR_ground = rrWheelCollider.GetGroundHit(out hit);
        if (!RR_ground && Physics.Raycast(rrWheelCollider.transform.position + Vector3.down * rrWheelCollider.radius, Vector3.down, out hit2, 20, layerMask_Road)) {
            this.RR_groundY = hit2.distance;
        }
        // The shadow is hidden while both front wheels are off the ground.
        if (!FL_ground && !FR_ground) {
            this.shadow.renderer.enabled = false;
        } else {
            this.shadow.renderer.enabled = true;
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // Only these tags matter. While alive, only Player contacts have an effect.
        if (collision.transform.tag.Equals("road") || collision.transform.tag.Equals("vehicle") || collision.transform.tag.Equals("Player") || collision.transform.tag.Equals("bigVehicle") || collision.transform.tag.Equals("police")) {
            if (!this.isDeath) {
                if (collision.transform.tag.Equals("Player")) {
                    this.crashCount += 1;
                    // At maxCrashCount, which defaults to 3, the rival dies and the player and
                    // camera are notified. It is then launched away from the contact. Example: a
                    // local contact at (1, 0, 2) gives a velocity change of (-15, 10, -20).
                    if (this.crashCount >= maxCrashCount) {
                        PlayerCarControl.isRivalDeath = true;
                        CameraControl.isRivalDeath = true;
                        this.isDeath = true;
                        Vector3 tv1 = this.trans.InverseTransformPoint(collision.contacts[0].point);
                        Vector3 tv2 = new Vector3(tv1.x * -15, 10, tv1.z * -10);
                        this.rigidbody.AddForceAtPosition(tv2, collision.contacts[0].point, ForceMode.VelocityChange);
                        // The null check means the first death spawns only one explosion.
                        if (!this.carExplosionEffect) {
                            this.carExplosionEffect = (GameObject)Instantiate(carExplosionEffectPrefab, new Vector3(collision.contacts[0].point.x, this.trans.position.y + 1, collision.contacts[0].point.z), Quaternion.Euler(this.trans.eulerAngles));
                            this.carExplosionEffect.transform.parent = this.trans;
                            if (GameData.IsSound) {
                                crashSound.Play();
                            }
                        }
                    } else {
                        // Hits below the limit get a small effect parented to the car.
                        this.isPreventVelocity = true;
                        this.preventVelocityTimeout = 0;
                        GameObject _effect = (GameObject)Instantiate(smallExplosionEffectPrefab, new Vector3(collision.contacts[0].point.x, this.trans.position.y + 1, collision.contacts[0].point.z), Quaternion.Euler(this.trans.eulerAngles));
                        _effect.transform.parent = this.trans;
                        if (GameData.IsSound) {
                            smallCrashSound.Play();
                        }
                    }
                }
            } else {
                // After death, every further contact with road or traffic spawns a new explosion,
                // and the null check is not used here.
                if (!collision.transform.tag.Equals("Player")) {
                    this.carExplosionEffect = (GameObject)Instantiate(carExplosionEffectPrefab, new Vector3(collision.contacts[0].point.x, this.trans.position.y + 1, collision.contacts[0].point.z), Quaternion.Euler(this.trans.eulerAngles));
                    this.carExplosionEffect.transform.parent = this.trans;
                    if (GameData.IsSound) {
                        crashSound.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each call adds a separate AudioSource component to this object.
    /// </summary>
    AudioSource addAudio(AudioClip clip, bool loop, bool playAwake, float vol) {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }
}
