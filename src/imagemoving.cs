using UnityEngine;

// The tutorial's hand: for the swipe prompts (types 5 and 6) it slides 100 px a second from
// origin, up when y is 1 and down when y is -1, and starts again each second.
public class imagemoving : MonoBehaviour
{
    public int type;
    public int y = 1;
    public Vector3 origin;

    void Start()
    {
        origin = transform.position;
    }

    void Update()
    {
        if (type == 5 || type == 6)
            transform.position = origin + new Vector3(0f, y * 100f * (Time.time % 1f), 0f);
    }
}
