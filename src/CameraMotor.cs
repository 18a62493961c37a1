using UnityEngine;

// The demo's camera flight: from Begin by Offset over animationDuration seconds, looking at
// lookAt, while the component is enabled.
public class CameraMotor : MonoBehaviour
{
    public Vector3 Begin;
    public Vector3 Offset;
    public Vector3 lookAt;
    public float transition;
    public float animationDuration = 10f;

    void Update()
    {
        transition += Time.deltaTime / animationDuration;
        transform.position = Vector3.Lerp(Begin, Begin + Offset, transition);
        transform.LookAt(lookAt);
    }
}
