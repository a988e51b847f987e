/*
 * Destroys its object once its Animation has stopped playing, checked every frame.
 */
using UnityEngine;

public class RuneSprite : MonoBehaviour {

    private Animation anim;

    void Start()
    {
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        if(!anim.isPlaying)
            Destroy(gameObject);
    }
}
