// Stand-in for the Spine runtime: a skeleton animation that records the animation it was set to.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public string animationName;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            this.animationName = animationName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
