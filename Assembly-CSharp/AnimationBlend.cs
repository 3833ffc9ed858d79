/*
 * Setting reset in the inspector restarts anim1, and setting blend cross-fades to anim2 over
 * blendTime seconds. Each flag clears itself after acting once.
 */
using UnityEngine;

public class AnimationBlend : MonoBehaviour {

    public AnimationClip anim1;
    public AnimationClip anim2;
    public bool blend;
    public bool reset;
    public float blendTime=0.2f;
	// Use this for initialization
	void Start () {
        blend = false;
        reset = false;
	}
	
	// Update is called once per frame
	void Update () {

        // Reset is handled before blend, so setting both in one frame plays anim1 and then fades
        // to anim2.
        if (reset)
        {
            animation.clip = anim1;
            animation.Play();
            reset = false;
        }
        if (blend)
        {
            animation.CrossFade(anim2.name, blendTime);
            blend = false;
        }
	}
}
