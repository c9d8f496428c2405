/*
 * Shows this camera's view upside down, and reverses backface culling only while it renders.
 */
using UnityEngine;

public class InvertCameraControl : MonoBehaviour
{
    public Camera camera;

    private void OnPreCull()
    {
        // Resetting first stops the Y flip from stacking on the previous frame's flip.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(new Vector3(1, -1, 1));
    }

    private void OnPreRender()
    {
        GL.SetRevertBackfacing(true);
    }

    private void OnPostRender()
    {
        GL.SetRevertBackfacing(false);
    }
}
