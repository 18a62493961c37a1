using UnityEngine;

// The sound sources and clips the scenes play, reached through instance.
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource SFX;
    public AudioSource MUSIC;
    public AudioSource MUSIC2;
    public AudioSource CROWD;
    public AudioSource INFO;

    public AudioClip cheer;
    public AudioClip Out;
    public AudioClip let;
    public AudioClip positivetap;
    public AudioClip serve;
    public AudioClip turn;

    void Awake()
    {
        instance = this;
    }
}
