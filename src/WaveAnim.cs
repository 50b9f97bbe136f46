using UnityEngine;
using Spine.Unity;

public class WaveAnim : MonoBehaviour {
    void Start()
    {
        SkeletonAnimation drawing = GetComponent<SkeletonAnimation>();
        // Track 0 plays the clip named "animation" on a loop.
        drawing.AnimationState.SetAnimation(0, "animation", true);

    }
}
