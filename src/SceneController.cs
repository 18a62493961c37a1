using UnityEngine;

// The offline scene's controller. The online scene reads only these statics, which stay at their
// defaults here unless the offline scene has set them.
public class SceneController : MonoBehaviour
{
    public static bool OUT;
    public static bool isServe;
    public static bool hitted;
    public static float yCollision;
}
