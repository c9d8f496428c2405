/*
 * Destroys its own GameObject `delay` seconds after the component starts.
 */
using UnityEngine;

public class AutoKillControl : MonoBehaviour
{
    public float delay = 2.0f;

    private void Start()
    {
        DestroyObject(gameObject, delay);
    }
}
