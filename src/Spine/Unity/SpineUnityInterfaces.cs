/*
 * Declares the contracts that Spine's Unity components expose: an animation state, a skeleton with
 * its data asset, and bone-update events.
 */
namespace Spine.Unity
{
    /// <summary>
    /// Handlers receive the ISkeletonAnimation instance as their only argument.
    /// </summary>
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        void LateUpdate();
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }
}
