// Plain stand-in of the Spine runtime (namespace Spine.Unity): SkeletonAnimation with its
// animation state. Setting an animation is logged; no skeleton is drawn or animated.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public class AnimationState
        {
            internal SkeletonAnimation owner;
            public string current;

            public void SetAnimation(int trackIndex, string animationName, bool loop)
            {
                current = animationName;
                Debug.Log("spine: " + owner.name + " " + animationName + (loop ? " (loop)" : ""));
            }
        }

        public float timeScale = 1f;
        public readonly AnimationState state;

        public SkeletonAnimation() { state = new AnimationState { owner = this }; }
    }
}
