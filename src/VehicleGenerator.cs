/*
 * Spawns traffic from an invisible marker that LateUpdate keeps on the road, a set distance ahead
 * of the camera, during play. Each frame positionCorrection first realigns and moves the marker.
 * Then a generator checks whether the marker has moved more than duration minus exDuration past
 * lastZ; if so, it spawns a batch through generateVehicle. Single-player batches use random
 * counts, lanes and a slalom mode, and may include one police or rival bot. Multiplayer batches
 * take their counts, start lane and vehicle index from repeating patterns and static indices in
 * MultiPlayerHelper.
 */
using UnityEngine;

public class VehicleGenerator : MonoBehaviour {
	public GameObject[] vehiclePrefabs;
	public GameObject[] policePrefab;
	public GameObject[] rivalsPrefab;
	public GameObject avatarInfoPrefab;

	private float lastZ;
	private float lastZ_W;
	private float yRot;
	
	private float initXDistance = -100f;
	private float initYDistance = 10f;
	public float distance = 150f;
	private float duration = 100f;
	private float extraDuration = 30f;
	private float durationW = 100f;
	private float extraDurationW = 30f;
	private float exDuration;
	private int exDurationCount;
	private float exDurationW;
	private int exDurationCountW;
	/// <summary>
	/// Slalom alternates between -2.35 and 2.35 by flipping this sign before each spawn.
	/// </summary>
	private float slalomLine = -2.35f;
	
	private int bigVehicleCnt;
	private int maxBigVehicleCount = 2;
	
	private int oldVehicleIndex;
	
	private bool isSlalom;

	private int[] pattern1 = {1,2,1,2,3,1,2,1,2,2,1,2,1,1,3,2,2,2,1,2};
	private int[] pattern2 = {2,2,1,3,1,1,2,2,1,1,2,2,1,2,1,3,2,2,1,2};
	private int[] pattern3 = {1,2,1,1,2,1,3,2,1,2,1,2,2,2,1,1,3,2,1,2};
	private int[] pattern4 = {2,2,1,3,2,1,2,2,1,3,1,2,1,1,2,2,1,1,2,2};
	private int[] pattern5 = {3,1,2,2,1,2,1,2,1,3,1,2,1,2,1,2,1,3,2,1};
	
	/// <summary>
	/// Indexed by a batch's vehicle count, not by position. With pattern values 1–3, only a batch
	/// of three starts a five-batch run of shorter gaps.
	/// </summary>
	private int[] exDurationPattern = {4,0,0,5,0,0,6,0,0,5,0,4,0,4,0,5,0,0,4,0};

	private int waitGenMaxCount;
	private int waitGenCount;
	private int genMaxCount;
	private int genCount;
	private int patternIndex;
	
	private bool isBotGenerated;
	
	// Use this for initialization
	void Start () {
		lastZ = transform.position.z;
		lastZ_W = transform.position.z;
		renderer.enabled = false;
		
		for (int i = 0; i < vehiclePrefabs.Length; ++i) {
			ObjectPooling.Preload(vehiclePrefabs[i], 3);
		}
	}
	
	void LateUpdate() {
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
			positionCorrection();
			
			if (GameData.CurrentGameType == GameType.SINGLE) {
				oneWayWrongWayGenerator();
			} else {
				multiGenerator();
			}
		}
	}
	
	private void oneWayWrongWayGenerator() {
		if(transform.position.z-lastZ > duration-exDuration && PlayerCarControl.currentSpeed > 70f) {
			isBotGenerated = false;
			
			duration = Random.Range(80f, 110f);
			if(isSlalom) {
				extraDuration = Random.Range(30f, 40f);
			} else {
				extraDuration = Random.Range(35f, 50f);
			}
			
			// The gap grows by 30 per 100 units of speed away from 175, in either direction. For
			// example, a speed of 275 or 75 gives per 1, which adds 30 to duration.
			float per = Mathf.Max (0, Mathf.Abs (Mathf.Round (PlayerCarControl.currentSpeed - 175)) / 100);
			duration += 30f * per;
			
			lastZ = transform.position.z;
			int ran = Random.Range (0, 5);
			
			maxBigVehicleCount = 2;
			
			if (!isSlalom) {
				bigVehicleCnt = 0;
				
				int vehicleCnt = 0;
				// Spawns one vehicle with chance 1/5; otherwise two with chance 2/5 and three with
				// chance 3/5.
				if(ran == 0) {
					vehicleCnt = 1;
				} else {
					int ran2 = Random.Range(0, 5);
					if(ran2 < 2) {
						vehicleCnt = 2;
					} else {
						vehicleCnt = 3;
					}
				}
				
				// Vehicles fill consecutive lanes from a random start lane and wrap around. For
				// example, start 3 with three vehicles gives lanes 7.2, -7.2 and -2.35.
				int startLine = Random.Range(0, 4);
				
				for (int i = 0; i < vehicleCnt; ++i) {
					switch(startLine) {
						case 0:
							generateVehicle(-7.2f);
							break;
						case 1:
							generateVehicle(-2.35f);
							break;
						case 2:
							generateVehicle(2.35f);
							break;
						case 3:
							generateVehicle(7.2f);
							break;
					}
					if(++startLine >= 4) {
						startLine = 0;
					}
				}
			} else {
				slalomLine *= -1;
				generateVehicle(slalomLine);
			}
			
			// While exDuration is set, gaps shrink by it for exDurationCount batches, and slalom
			// ends when the count runs out. Otherwise a 1-in-4 roll toggles slalom. Leaving slalom
			// starts 3–6 shortened batches; entering it starts 5–9 batches at 1.5 times
			// extraDuration.
			if (exDuration > 0) {
				exDurationCount--;
				if(exDurationCount<=0){
					exDuration = 0;
					isSlalom = false;
				}
			} else {
				if(Random.Range(0, 4)==3) {
					isSlalom = !isSlalom;
					if(!isSlalom) {
						exDurationCount = Random.Range(3, 7);
						exDuration = extraDuration;
					} else {
						exDurationCount = Random.Range(5, 10);
						exDuration = extraDuration*1.5f;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// An unknown selectedPattern returns 0 without advancing patternIndex. The wrap at 20 matches
	/// the length of the pattern arrays.
	/// </summary>
	private int getMaxVehicle() {
		int maxCount = 0;
		switch(MultiPlayerHelper.selectedPattern) {
		case 0:
			maxCount = pattern1[patternIndex++];
			break;
		case 1:
			maxCount = pattern2[patternIndex++];
			break;
		case 2:
			maxCount = pattern3[patternIndex++];
			break;
		case 3:
			maxCount = pattern4[patternIndex++];
			break;
		case 4:
			maxCount = pattern5[patternIndex++];
			break;
		}
		
		if(patternIndex >= 20) {
			patternIndex = 0;
		}
		
		return maxCount;
	}
	
	private void multiGenerator() {
		if(transform.position.z-lastZ > duration-exDuration) {
			duration = 80;
			extraDuration = 30f;
			
			// For example, a maxVerticalSpeed of 400 gives a gap of 110 before any exDuration is
			// subtracted.
			duration += 30f * (PlayerCarControl.maxVerticalSpeed / 400);
			
			lastZ = transform.position.z;
			
			maxBigVehicleCount = 2;
			bigVehicleCnt = 0;

			int maxCount = getMaxVehicle();
			
			for (int i = 0; i < maxCount; ++i) {
				switch(MultiPlayerHelper.selectedStartLine) {
					case 0:
						generateVehicle(-7.2f);
						break;
					case 1:
						generateVehicle(-2.35f);
						break;
					case 2:
						generateVehicle(2.35f);
						break;
					case 3:
						generateVehicle(7.2f);
						break;
				}
				// The start lane is a shared static, so the next batch continues from the lane
				// after this batch's last vehicle.
				if(++MultiPlayerHelper.selectedStartLine >= 4) {
					MultiPlayerHelper.selectedStartLine = 0;
				}
			}
			
			if (exDuration > 0) {
				exDurationCount--;
				if(exDurationCount<=0){
					exDuration = 0;
				}
			} else {
				int duraCount = exDurationPattern[maxCount];
				if(duraCount > 0) {
					exDurationCount = duraCount;
					exDuration = extraDuration;
				}
			}
		}
	}
	
	private void generateVehicle(float xPos) {
		int index = Random.Range(0, vehiclePrefabs.Length);
		if(index == oldVehicleIndex) index++;
		if(index >= vehiclePrefabs.Length) index = 0;
		
		if(GameData.CurrentGameType == GameType.MULTI) {
			index = MultiPlayerHelper.selectedVehicleIndex;
			if(++MultiPlayerHelper.selectedVehicleIndex >= vehiclePrefabs.Length) {
				MultiPlayerHelper.selectedVehicleIndex = 0;
			}
		}
		oldVehicleIndex = index;
		
		// Indices 0 and 1 count as big vehicles. With maxBigVehicleCount at 2 and the count reset
		// when a batch starts, the first big vehicle is kept. Any later one is swapped for a
		// random index from 2 up.
		if(index <=1) {
			bigVehicleCnt++;
			if(bigVehicleCnt >= maxBigVehicleCount) {
				index = Random.Range(2, vehiclePrefabs.Length);
			}
		}
		
		float rotA = 0f;
		
		GameObject vehicleObj;
		int botCount = 1;
		
		// The number of allowed bots grows with distance: one up to 5, two above 5 and three above
		// 40.
		if(InGameStatics.distance > 40f) {
			botCount = 3;
		} else if(InGameStatics.distance > 5f) {
			botCount = 2;
		}
		
		// A police bot replaces the vehicle only when the whole-number distance is even, fewer
		// police than botCount exist, and no bot has come in this batch.
		if(GameData.CurrentGameType == GameType.SINGLE && GameData.CurrentPlayerType == PlayerType.RACER && !isBotGenerated && PoliceControl.policeCount < botCount && (int)InGameStatics.distance%2 == 0 && InGameStatics.distance > 0.1f ) {
			isBotGenerated = true;
			
			// Picks an index near the player's car index and clamps it to the array. For example,
			// car index 0 yields -2 to 1, which clamps to 0 or 1.
			int ranIndex = Random.Range(GameData.CURRENT_CAR_INDEX -2, GameData.CURRENT_CAR_INDEX +2);
			ranIndex = Mathf.Max(0, Mathf.Min(ranIndex, policePrefab.Length-1));
			
			vehicleObj = (GameObject)Instantiate(policePrefab[ranIndex],
						new Vector3(transform.position.x+(yRot*1.1f)+xPos, transform.position.y-9.95f, transform.position.z),
						Quaternion.Euler(0, transform.localEulerAngles.y+rotA, 0));
		} else if(GameData.CurrentGameType == GameType.SINGLE && GameData.CurrentPlayerType == PlayerType.POLICE && !isBotGenerated && RivalControl.rivalCount < 2 && (int)InGameStatics.distance%2 == 0 && InGameStatics.distance > 0.1f ) {
			++RivalControl.rivalCount;
			isBotGenerated = true;
			
			int ranIndex = Random.Range(GameData.CURRENT_CAR_INDEX -2, GameData.CURRENT_CAR_INDEX +2);
			ranIndex = Mathf.Max(0, Mathf.Min(ranIndex, rivalsPrefab.Length-1));
			
			vehicleObj = (GameObject)Instantiate(rivalsPrefab[ranIndex],
						new Vector3(transform.position.x+(yRot*1.1f)+xPos, transform.position.y-9.95f, transform.position.z),
						Quaternion.Euler(0, transform.localEulerAngles.y+rotA, 0));
			
			GameObject info = (GameObject)Instantiate(avatarInfoPrefab, Vector3.zero, Quaternion.identity);
			info.transform.parent = vehicleObj.transform;
			info.transform.localPosition = Vector3.up * 1.6f;
		}else {
			// Every spawn sits 9.95 below the marker and shifts sideways by yRot*1.1 plus the lane
			// offset.
			vehicleObj = ObjectPooling.Spawn(vehiclePrefabs[index],
						new Vector3(transform.position.x+(yRot*1.1f)+xPos, transform.position.y-9.95f, transform.position.z),
						Quaternion.Euler(0, transform.localEulerAngles.y+rotA, 0));
			
			VehicleControl vehicleControl = vehicleObj.GetComponent<VehicleControl>();
			vehicleControl.setPosition(xPos);
		}
	}
	
	private void positionCorrection() {
		RaycastHit hit;
    	if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit)) {
			// initXDistance starts at -100 as an unset marker. The first hit therefore only
			// records the side distance and skips moving.
			if(initXDistance < -50f) {
				initXDistance = hit.distance;
				return;
			}
			
			// yRot is how far the side hit distance has drifted from the first one;
			// generateVehicle uses it as a sideways offset.
			yRot = hit.distance-initXDistance;
			
			// Turning by the angle between the hit normal and forward, minus 90, keeps forward
			// perpendicular to the hit normal.
			float a = Vector3.Angle(hit.normal, transform.TransformDirection(Vector3.forward)) - 90f;
			transform.Rotate(0, -a, 0, Space.World);
        	
			Vector3 fwd = transform.TransformDirection (Vector3.forward);
			
			// Movement speed scales with how far the marker lags behind the camera z plus
			// distance. For example, lagging by 50 moves the marker 150 units per second; a marker
			// already ahead stays put.
			float moveZ = Mathf.Max(0, CameraControl.currentZPos+distance-transform.position.z);
			transform.position += fwd*(moveZ*3f*Time.deltaTime);
			
			if (Physics.Raycast(transform.position, Vector3.down, out hit)) {
				transform.position = new Vector3(transform.position.x, hit.point.y + initYDistance, transform.position.z);
			}
		}
    }
}
