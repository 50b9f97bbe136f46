/*
 * Starts the Spine skeleton on this object looping its "animation" clip on track 0.
 */
using UnityEngine;
using Spine.Unity;

public class WaveAnim : MonoBehaviour {
    void Start()
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.AnimationState.SetAnimation(0, "animation", true);

    }
}
