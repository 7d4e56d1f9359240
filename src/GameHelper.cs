/*
 * Returns an animation's duration, found by name in the skeleton data.
 */
using Spine.Unity;

public static class GameHelper
{
    public static float GetAnimationLeng(SkeletonAnimation ani, string name)
    {
        return ani.Skeleton.Data.FindAnimation(name).Duration;
    }
}
