// Stand-in for the camera image effects (MotionBlur, Vignetting): nothing is rendered; the effect is
// only switched on and off.
using UnityEngine;

public class MotionBlur : MonoBehaviour { }

public class Vignetting : MonoBehaviour { }
