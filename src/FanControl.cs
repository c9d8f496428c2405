/*
 * Spins the assigned fan about its own Y axis at 100 degrees per second.
 */
using UnityEngine;

public class FanControl : MonoBehaviour
{
    public Transform fan;

    private void Update()
    {
        fan.Rotate(0, 100 * Time.deltaTime, 0, Space.Self);
    }
}     
