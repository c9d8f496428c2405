/*
 * Keeps a static pool of GameObjects in three parallel lists that share one index: the name hash
 * of each copy's original, the copy itself, and its VehicleControl component. Spawn reuses the
 * first inactive copy whose stored hash matches the original's name hash, moving and reactivating
 * it, and otherwise instantiates a new copy and appends it to all three lists. Despawn only
 * deactivates an object so Spawn can pick it up again, and ClearAll destroys every pooled object
 * and empties the lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooling : MonoBehaviour
{
    //resued object list
    public static List<int> hashList = new List<int>();
    public static List<GameObject> objList = new List<GameObject>();
    public static List<VehicleControl> vcScriptList = new List<VehicleControl>();
    public static int preloadCount = 0;

    public static void Despawn ( GameObject obj )
	{
        obj.SetActive( false );
    }

    public static GameObject Spawn ( GameObject original, Vector3 position, Quaternion rotation )
	{
        //find inactive object named in hash
        int hash = original.name.GetHashCode();
        GameObject obj = null;

        for ( int i = 0; i < hashList.Count; i++ )
		{
            // Indexing objList with i relies on every add path appending to all three lists
            // together.
            if ( hashList[i] == hash )
                if ( !objList[i].activeSelf )
				{
                    obj = objList[i];
                    obj.transform.position = position;
                    obj.transform.rotation = rotation;
                    obj.SetActive( true );
                    break;
                }
        }

        //if available return, otherwise create
        if ( obj != null )
            return obj;

        obj = (GameObject)Instantiate( original, position, rotation );
        vcScriptList.Add( obj.GetComponent<VehicleControl>() );
        // The original's name hash is stored, not the clone's, so later Spawn calls with the same
        // original find this copy.
        hashList.Add( original.name.GetHashCode() );
        objList.Add( obj );

        return obj;
    }

    public static void Preload ( GameObject original, int count )
	{
        for ( var i = 0 ; i < count ; i += 1 )
		{
            // Counts every preloaded copy across all calls; ClearAll does not reset it.
            preloadCount += 1;
            GameObject obj = (GameObject)Instantiate( original , Vector3.zero, Quaternion.identity );
            obj.SetActive( false );
            vcScriptList.Add( obj.GetComponent<VehicleControl>() );
            hashList.Add( original.name.GetHashCode() );
            objList.Add( obj );
        }
    }

    public static void ClearAll()
	{
        // All three lists are emptied together so their indices stay aligned.
        vcScriptList.Clear();

        for ( int i = 0; i < objList.Count; i++ )
            DestroyObject( objList[i] );

        objList.Clear();
        hashList.Clear();
    }
}
