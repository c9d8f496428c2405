/*
 * Steers and drives an AI traffic car along the road using wheel colliders and raycasts. Start
 * caches the layer masks, the collider half-sizes and six side ray origins, and OnEnable resets
 * speed and lane-change eligibility each time the pooled car is reused. Update applies motor or
 * brake torque from isVerticalMove and isBreak, which checkForForward sets. VehicleUpdateAI,
 * called from outside, despawns far-away cars, runs the forward and lane-change checks and turns
 * the car toward the road centre plus an eased lateral offset.
 */
using UnityEngine;

public class VehicleControl : MonoBehaviour {
	public WheelCollider rrWheelCollider;
	public WheelCollider rlWheelCollider;
	
	public Transform leftSignLight;
	public Transform rightSignLight;
	
	public Transform shadow;
	
	public Transform routeObj;
	
	private Transform trans;
	
	public  bool isSmallVehicle = true;
	
	public float motorTorque = 10.0f ;
	private float currentMotorTorque =0f;
	
	public float maxVerticalSpeed = 5.0f ;
	public float minVerticalSpeed = 5.0f ;
	
	private float currentVerticalSpeed =0f;
	
	private bool isCanChangeLine = true;
	
	public bool isBreak = false;
	
	private float rightDistance =0f;
	
	public bool isVerticalMove = true;
	
	private float goDirection = 0;
	
	private bool signLightOnOff = false;
	private float signLightTimeout = 0.0f;
	
	private float halfSizeX =0f;
	private float halfSizeZ =0f;
	
	private AudioSource carSound=null;	
	
	private 	 Vector3 rayLF = Vector3.zero;
	private 	 Vector3 rayLM = Vector3.zero;
	private 	 Vector3 rayLR = Vector3.zero;
		
	private 	 Vector3 rayRF = Vector3.zero;	
	private 	 Vector3 rayRM = Vector3.zero;	
	private 	 Vector3 rayRR = Vector3.zero;	
	
	private int layerMask_VehiclePlayer ;
	private int layerMask_SideBarrier ;
	
	public bool isDebug = false;

	void Start () {
		// Each mask is built by shifting 1 to a named layer's index; adding the terms gives the
		// same result as OR as long as the named layers are distinct.
		layerMask_VehiclePlayer = ( 1 << LayerMask.NameToLayer("vehicle")) + ( 1 << LayerMask.NameToLayer("player"))+( 1 << LayerMask.NameToLayer("bigVehicle"))+( 1 << LayerMask.NameToLayer("police"))+( 1 << LayerMask.NameToLayer("police2"));
		layerMask_SideBarrier = ( 1 << LayerMask.NameToLayer("sideBarrier"));
		
		rigidbody.centerOfMass = rigidbody.centerOfMass+new Vector3(0,-0.9f,0);
		currentVerticalSpeed = Random.Range(minVerticalSpeed,maxVerticalSpeed);
		
		//Multi Button
		if ( GameData.CurrentGameType == GameType.MULTI){
			// In multiplayer every car gets the same target speed, three quarters of the maximum,
			// instead of a random one; with maxVerticalSpeed 5 that is 3.75.
			currentVerticalSpeed = maxVerticalSpeed*0.75f;
		}
		
		trans = transform;
		goDirection =0;		
		carSound = GetComponent<AudioSource>();
		
		if(carSound!=null){
			if(GameData.IsSound){
				carSound.Play ();
			}else{
				carSound.Stop();
			}
		}
				
		// The attached collider must be a BoxCollider or the cast throws. Half its width and half
		// its length place the ray origins at the car's sides and ends.
		halfSizeX = ((BoxCollider)gameObject.collider).size.x/2.0f;
		halfSizeZ = ((BoxCollider)gameObject.collider).size.z/2.0f;

		// Each origin is in local space, 1.25 units up, at the left or right side and at the
		// front, middle or rear. checkForLineChange turns them into world offsets with
		// trans.TransformDirection.
		rayLF = (Vector3.left*halfSizeX+Vector3.forward*halfSizeZ+Vector3.up*1.25f);    
		rayLM = (Vector3.left*halfSizeX+Vector3.up*1.25f);
		rayLR = (Vector3.left*halfSizeX-Vector3.forward*halfSizeZ+Vector3.up*1.25f);
				
		rayRF = (Vector3.right*halfSizeX+Vector3.forward*halfSizeZ+Vector3.up*1.25f);    
		rayRM = (Vector3.right*halfSizeX+Vector3.up*1.25f);
		rayRR = (Vector3.right*halfSizeX-Vector3.forward*halfSizeZ+Vector3.up*1.25f);			
	}
	
	void OnEnable(){
		
		// Cars are reactivated after ObjectPooling despawns them, so velocities and motor torque
		// are cleared before the new run.
		rigidbody.angularVelocity =Vector3.zero;
		rigidbody.velocity=Vector3.zero;
		rlWheelCollider.motorTorque=0.0f;
		rrWheelCollider.motorTorque=0.0f;
		
		currentVerticalSpeed = Random.Range(minVerticalSpeed,maxVerticalSpeed);
		
		//Multi Button
		if ( GameData.CurrentGameType == GameType.MULTI){
			currentVerticalSpeed = maxVerticalSpeed*0.75f;
		}
		
		currentMotorTorque = 0f;
		
		isVerticalMove = true;
		
		// Random.Range with int arguments excludes the upper bound, so 4 comes up one time in
		// five. Only single-player runs past distance 5 get lane-changing cars.
		if(Random.Range(0,5)==4 && InGameStatics.distance >=5 && GameData.CurrentGameType == GameType.SINGLE){
			isCanChangeLine = true;
		}else{							
			isCanChangeLine = false;
		}
		
		
		if(leftSignLight){
			leftSignLight.renderer.enabled = false;
			rightSignLight.renderer.enabled = false;
		}
			
		goDirection =0;
		
		shadow.renderer.enabled = true;
		
		if(carSound!=null){
			// Pitch rises with the drawn speed: a car at its maximum plays at pitch 2, one at half
			// the maximum at 1.5.
			carSound.pitch = 1f+ (currentVerticalSpeed/maxVerticalSpeed);
		}
	}
	
	void OnDisable(){
	}
	
	void Update () {
		
		if(carSound!=null){			
			if(GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY ){
				if(!carSound.isPlaying){
					carSound.Play ();
				}
				carSound.volume = GameData.SoundLevel;
			}else{
				if(carSound.isPlaying){
					carSound.Stop ();
				}
			}
		}
		
		signLightControl();
				
		if(isVerticalMove){
			currentMotorTorque = Mathf.Lerp(currentMotorTorque,motorTorque,1.0f*Time.deltaTime);
		}
		
		// Drive is applied only below the target speed. At or above it the torque is cut so the
		// car coasts, and when the way ahead is blocked a brake torque of 100 is also set.
		if(rigidbody.velocity.magnitude<=currentVerticalSpeed && isVerticalMove){
			rlWheelCollider.motorTorque=currentMotorTorque;
			rrWheelCollider.motorTorque=currentMotorTorque;
			if(isDebug){					
				Debug.Log(isVerticalMove + "1 " +currentMotorTorque);
			}
		}else{
			rlWheelCollider.motorTorque=0.0f;
			rrWheelCollider.motorTorque=0.0f;
			
			if(!isVerticalMove && isBreak){
				rlWheelCollider.brakeTorque = 100;
				rrWheelCollider.brakeTorque = 100;
				currentMotorTorque = 0f;
				if(isDebug){					
					Debug.Log(isVerticalMove+"2");
				}
			}
			if(isDebug){
				Debug.Log(isVerticalMove+"3");	
			}
		}
	}
	
	private float currentPosX ;
	private float posX;
	
	/// <summary>
	/// posX is the lateral target offset and currentPosX the eased value; setting both at once
	/// stops the car from gliding over from its old value after placement.
	/// </summary>
	public void setPosition(float pos){
		posX = pos;
		currentPosX = pos; 
		
	}
	
	
	private float posVal = 0f;
	
	public void VehicleUpdateAI(){
				
		// A car more than 25 units behind or 260 units ahead of the camera's z is returned to the
		// pool, though the rest of this call still runs for that frame.
		if(trans.position.z < CameraControl.currentZPos-25f || trans.position.z-CameraControl.currentZPos > 260){
			ObjectPooling.Despawn(gameObject);			
		}		
		
		checkForForward();
		if(isSmallVehicle){
			checkForLineChange();
		}
		
		currentPosX = Mathf.Lerp(currentPosX,posX, 2.0f*Time.deltaTime);	
		
		RaycastHit  hit;
		
		// Both rays start 10 units above and 5 ahead of routeObj. The right ray hits any collider,
		// while the left one hits only side barriers within 30 units, and the midpoint of the two
		// hits, posVal, is taken as the road centre.
		if(Physics.Raycast(routeObj.position+Vector3.up*10+Vector3.forward*5, Vector3.right  , out hit)){			
			Vector3 right = hit.point;
			
			if(Physics.Raycast(routeObj.position+Vector3.up*10+Vector3.forward*5, Vector3.left  , out hit,30.0f,layerMask_SideBarrier)){
				Vector3 left = hit.point;
				posVal = (right.x+left.x)/2.0f;
				
				Vector3 direc = routeObj.InverseTransformPoint(new Vector3(posVal+currentPosX, routeObj.position.y,hit.point.z));
				// The turn is 5 degrees times the ratio of the target's local x to its distance,
				// scaled down at speeds below 5. For example, a target directly to the side at
				// speed 2.5 gives 5 times 1 times 0.5, a 2.5 degree turn.
				float angle = 5f*(direc.x/direc.magnitude);				
				float speedRatio = Mathf.Min(1f,rigidbody.velocity.magnitude/5f);				
				trans.Rotate(0,angle*speedRatio,0);							
			}
		}
	}
	
	void OnCollisionEnter (Collision collision){
		checkShadowVisibility();
	}
	
	void OnCollisionExit (Collision collision){
		checkShadowVisibility();
	}
	
	private void checkShadowVisibility(){
		WheelHit  wheelHit1;
		WheelHit  wheelHit2;
		// The shadow is hidden only when neither rear wheel touches the ground. Because &&
		// short-circuits, the right wheel is queried only when the left one is off the ground.
		if(!rlWheelCollider.GetGroundHit(out wheelHit1) && !rrWheelCollider.GetGroundHit(out wheelHit2)){
			shadow.renderer.enabled = false;
		}else{
			shadow.renderer.enabled = true;
		}
	}
		
	private void signLightControl(){
		
		if(leftSignLight ){
			// The indicator toggles every 0.35 seconds while a lane change is pending or under
			// way. A pending change always blinks the left light; the right one is used only once
			// isCanChangeLine is false and goDirection is positive.
			if(goDirection!=0 || isCanChangeLine){				
				signLightTimeout+=Time.deltaTime;
				if(signLightTimeout>0.35f){
					signLightTimeout = 0f;
					signLightOnOff = !signLightOnOff;
					if(goDirection<0 || isCanChangeLine){
						leftSignLight.renderer.enabled = signLightOnOff;
						rightSignLight.renderer.enabled = false;
					}else{
						leftSignLight.renderer.enabled = false;	
						rightSignLight.renderer.enabled = signLightOnOff;
					}
				}
			}
		}
	}
	
	
	
	private void checkForForward(){
 		RaycastHit hit;    
		
		// The three forward rays start at the right side, the left side and the centre, and each
		// reaches 15 units on the vehicle and player layers. A ray is cast only while the earlier
		// ones found nothing, and any hit stops drive and engages the brake.
		bool isPass1 = true;
		bool isPass2 = true;
		bool isPass3 = true;
		
		if (Physics.Raycast(routeObj.position+Vector3.up*1.25f+routeObj.TransformDirection(Vector3.right*halfSizeX), routeObj.TransformDirection(Vector3.forward*0.15f), out hit,15.0f,layerMask_VehiclePlayer)) {	
			isPass1 = false;    		
		}
		
		if(isPass1){
			if (Physics.Raycast(routeObj.position+Vector3.up*1.25f-routeObj.TransformDirection(Vector3.right*halfSizeX), routeObj.TransformDirection(Vector3.forward*0.15f), out hit,15.0f,layerMask_VehiclePlayer)) {   		
				isPass2 = false;
			}
		}
		
		if(isPass2){	
			if (Physics.Raycast(routeObj.position+Vector3.up*1.25f, routeObj.TransformDirection(Vector3.forward*0.15f), out hit,15.0f,layerMask_VehiclePlayer)) {   		
				isPass3 = false;    		
			}
		}
		
		
		if(isPass1 && isPass2 && isPass3){
			isVerticalMove = true;
			isBreak = false;
		}else{
			isVerticalMove = false;
			isBreak = true;
		}
	}
	
	
	private void checkForLineChange(){
		float returning = 0;
		if(isCanChangeLine){
			// Lane changes are tried only within 100 units ahead of the camera, and the left side
			// is preferred: the right rays are cast only when the left is blocked.
			if(trans.position.z - CameraControl.currentZPos < 100){
				RaycastHit hit;    
				
				bool leftPass=true;
				bool rightPass=true;
				
				if (Physics.Raycast(trans.position+trans.TransformDirection(rayLF), trans.TransformDirection(Vector3.left*0.2f), out hit) ) {	
					// A side counts as blocked when any of its three rays hits something within 5
					// units or hits an object tagged vehicle at any range.
					if((hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle"))){
						leftPass = false;	  
					}
				}			
				if(Physics.Raycast(trans.position+trans.TransformDirection(rayLM), trans.TransformDirection(Vector3.left*0.2f), out hit) ){		    				
					if((hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle"))){
						leftPass = false;	  
					}
				}			 			
				if(Physics.Raycast(trans.position+trans.TransformDirection(rayLR), trans.TransformDirection(Vector3.left*0.2f), out hit) ){		    			
					if(hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle")){
						leftPass = false;	  
					}
				}			     		
				if(leftPass){
					returning = -1;
				}else{	
					if (Physics.Raycast(trans.position+trans.TransformDirection(rayRF), trans.TransformDirection(Vector3.right*0.2f), out hit) ) {	
						if((hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle"))){
							rightPass = false;	  
						}
					}				
					if(Physics.Raycast(trans.position+trans.TransformDirection(rayRM), trans.TransformDirection(Vector3.right*0.2f), out hit) ){		    			
						if((hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle"))){
							rightPass = false;	  
						}
					}
						
					if(Physics.Raycast(trans.position+trans.TransformDirection(rayRR), trans.TransformDirection(Vector3.right*0.2f), out hit) ){		    			
						if(hit.distance <= 5 || hit.transform.tag.Equals ( "vehicle")){
							rightPass = false;	  
						}
					}			     		
					if( rightPass ){
						returning = 1;
					}				
				}
				goDirection =   returning;
		
				// A successful change shifts the target offset by one lane of 4.8 units and clears
				// isCanChangeLine, so each activation changes lanes at most once.
				if(goDirection == 1){		
					posX+=4.8f;				
					isCanChangeLine = false;
				}else if(goDirection == -1){
					posX-=4.8f;				
					isCanChangeLine = false;
				}
			}					
		} 
				
	}	
}
