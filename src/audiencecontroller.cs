using UnityEngine;

// The crowd: it cheers, every child shown, while the scene's audience flag is set.
public class audiencecontroller : MonoBehaviour
{
    SceneControllerOnlineFinal scene;

    void Update()
    {
        if (scene == null) scene = FindObjectOfType<SceneControllerOnlineFinal>();
        if (scene != null && scene.audience)
            foreach (Transform child in transform) child.gameObject.SetActive(true);
    }

    // Leaves only the child named audience.
    public void delete()
    {
        foreach (Transform child in transform)
            if (child.name != "audience") Destroy(child.gameObject);
    }
}
