/*
 * Each frame, once this object is more than 600 units behind the main camera on z, it lowers the
 * GroundGenerator's count by one and returns itself to the pool.
 */
using UnityEngine;

public class PlaceControl : MonoBehaviour 
{
	private GroundGenerator groundGenerator;

    //cache
    private Transform trans;
    private Transform camTrans;

    void Awake ()
    {
        trans = transform;
    }

    void Start ()
    {
        GameObject mainCamera = GameObject.Find("Main Camera");
        groundGenerator = mainCamera.GetComponent<GroundGenerator>();
        camTrans = mainCamera.transform; 
	}

	void Update()
    { 
		// With the camera at z=1000, objects below z=400 are despawned.
		if (trans.position.z < camTrans.position.z - 600)
		{
			groundGenerator.setGroundCount(groundGenerator.getGroundCount() - 1);
			ObjectPooling.Despawn(gameObject);
		}
	}
}
