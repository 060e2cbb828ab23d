using UnityEngine;

/// <summary>
/// The map camera: it orbits a focus point at a distance. Rotations are Euler angles in degrees.
/// </summary>
public class CameraPosition : MonoBehaviour
{
    public GameObject cameraFocusPoint;
    public Vector3 cameraFocusPointRotation = Vector3.zero;
    public float cameraDistance = 100f;
    public float minCameraDistance = 10f;
    public float maxCameraDistance = 1000f;

    public void setCameraPosition(Vector3 position)
    {
        this.setCameraPositionInstant(position);
    }

    /// <summary>
    /// 0 is the nearest distance allowed, 1 the farthest.
    /// </summary>
    public void setCameraDistanceByFraction(float fraction)
    {
        this.setCameraDistanceInstant(this.minCameraDistance + fraction * (this.maxCameraDistance - this.minCameraDistance));
    }

    public void setCameraPositionInstant(Vector3 position)
    {
        this.cameraFocusPoint.transform.position = position;
    }

    public void setCameraRotationInstant(Vector3 rotation)
    {
        this.cameraFocusPointRotation = rotation;
        this.cameraFocusPoint.transform.rotation = Quaternion.Euler(rotation);
    }

    public void setCameraDistanceInstant(float distance)
    {
        this.cameraDistance = distance;
    }
}
