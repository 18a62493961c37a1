using UnityEngine;

// The serve's speed board: hidden at each new point, shown once its time has come.
public class SpeedBoard : MonoBehaviour
{
    public float time;

    void Update()
    {
        if (time > 0f && Time.time >= time)
        {
            transform.localScale = Vector3.one;
            time = 0f;
        }
    }
}
