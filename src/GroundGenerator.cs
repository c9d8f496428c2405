/*
 * Keeps a chain of ground pieces ahead of play by spawning pooled prefabs from the array that
 * matches GameData.SELECTED_LOCATION, adding pieces in Update until currentGroundCount reaches
 * three. Each new piece is placed relative to the previous one, and the prefab index advances one
 * step per piece, wrapping back to the start. Setting the static isResetLevel makes the next
 * Update clear the pool, destroy objects tagged "vehicle" and zero the chain.
 */
using UnityEngine;

public class GroundGenerator : MonoBehaviour {
	public static bool isResetLevel = false;
	public static string currentGroundName;


	public GameObject[] location1placesPrefab;
	public GameObject[] location2placesPrefab;
	public GameObject[] location3placesPrefab;
	private int placeIndex;
	
	private Transform lastGround;
	private float zPosition;
	private float xPosition;
	private int currentGroundCount;
	private int repeatCount;
	private int lastRoadType;
	private bool isPlaceIndexChanged;
	
	public int getGroundCount() {
		return currentGroundCount;
	}
	
	public void setGroundCount(int val) {
		currentGroundCount = val;
	}
	
	/// <summary>
	/// Returns null for a location outside 0–2; getPlaceCount then returns 0, so Start preloads
	/// nothing.
	/// </summary>
	private GameObject getPlace(int i) {
		switch(GameData.SELECTED_LOCATION) {
		case 0:
			return location1placesPrefab[i];
		case 1:
			return location2placesPrefab[i];
		case 2:
			return location3placesPrefab[i];
		default:
			return null;
		}
	}
	
	private int getPlaceCount() {
		switch(GameData.SELECTED_LOCATION) {
		case 0:
			return location1placesPrefab.Length;
		case 1:
			return location2placesPrefab.Length;
		case 2:
			return location3placesPrefab.Length;
		default:
			return 0;
		}
	}
	
	void Start () {
		currentGroundName = string.Empty;
		repeatCount = 1;
		lastGround = null;
		placeIndex = 0;
		
		for(int i=0; i<getPlaceCount(); i++){
			ObjectPooling.Preload(getPlace(i), 1);
		}
	}
	
	void Update () {
		if(isResetLevel) {
			isResetLevel = false;
			isPlaceIndexChanged = false;
			
			ObjectPooling.ClearAll();
			
			GameObject[] vehicles = GameObject.FindGameObjectsWithTag("vehicle");
			for(int i=0; i<vehicles.Length; ++i) {
				DestroyObject(vehicles[i]);
			}
			currentGroundCount = 0;
			lastGround = null;
			zPosition = 0;
			xPosition = 0;
			placeIndex = 0;
			// Returning here leaves respawning to the next frame, after the pool has been cleared.
			return;
		}
		
		while (currentGroundCount < 3) {
			if (lastGround != null) {
				// Pieces sit 609 units apart in z, and x shifts by 300 for each turn of the
				// previous piece. For example, after a "Left" piece at x 0, the next piece goes to
				// x -300.
				zPosition = lastGround.position.z + 609;
				xPosition += 300 * lastRoadType;
			}
			GameObject next = ObjectPooling.Spawn(getPlace(placeIndex), new Vector3 (xPosition, 0, zPosition), Quaternion.identity);
			next.transform.Rotate (new Vector3 (0, 180, 0));
			
			if(next.name.Contains("Left")) {
				lastRoadType = -1;
			} else if (next.name.Contains("Right")) {
				lastRoadType = 1;
			} else {
				lastRoadType = 0;
			}
			
			bool isPrefix = false;
			
			lastGround = next.transform;
			currentGroundName = lastGround.name;
			if(isPlaceIndexChanged) {
				isPlaceIndexChanged = false;
			}
			currentGroundCount++;
			if (!isPrefix) {
				// With repeatCount reset to 1, the index advances after every piece. For example,
				// three prefabs spawn in the order 0, 1, 2, 0.
				repeatCount--;
				if (repeatCount <= 0) {
					placeIndex++;
					repeatCount = 1;
					if(placeIndex >= getPlaceCount()) {
						placeIndex = 0;
					}
					
					isPlaceIndexChanged = true;
				}
			}
		}
	}
}
