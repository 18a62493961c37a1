// Stand-in for the Unity engine: the components the scene drives (Animator, AudioSource,
// TrailRenderer, Camera) and the assets it holds (AudioClip, Material, Texture).
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps the state played and the parameters set; nothing is animated.
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed = 1f;
        public string playedState { get; private set; }

        public void Play(string stateName) => playedState = stateName;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }
    }

    // Keeps whether it plays; nothing is heard.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Texture : Object
    {
    }

    public class TrailRenderer : Component
    {
        public Material[] materials = { new Material() };
    }

    // A perspective camera of 60 degrees on a fixed 1280 x 720 screen.
    public class Camera : Behaviour
    {
        public const float width = 1280f, height = 720f, fieldOfView = 60f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = height / 2f / Mathf.Tan(fieldOfView / 2f * Mathf.Deg2Rad);
            return new Vector3(width / 2f + local.x / local.z * focal, height / 2f + local.y / local.z * focal, local.z);
        }
    }
}
