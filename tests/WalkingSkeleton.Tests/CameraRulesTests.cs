/*
 * Pins the camera leash rules: when an authoritative jump forces a rebase, when the leash may
 * apply again afterwards, how a camera position is clamped to a circle around a target, and the
 * one-shot entry alignment flag.
 */
using UnityEngine;
using WalkingSkeleton;
using Xunit;

public class CameraRulesTests
{
    [Fact]
    public void RebaseOnlyWhenSelfOrRoamJumpsPastThreshold()
    {
        Assert.True(CameraLeashPolicy.ShouldRebaseForAuthoritativeDiscontinuity(700, 0, 600));
        Assert.True(CameraLeashPolicy.ShouldRebaseForAuthoritativeDiscontinuity(0, 700, 600));
        // A jump exactly equal to the threshold in both arguments gives no rebase, so only a jump
        // strictly past it counts.
        Assert.False(CameraLeashPolicy.ShouldRebaseForAuthoritativeDiscontinuity(600, 600, 600));
    }

    [Fact]
    public void LeashWaitsUntilResumeFrameHasPassed()
    {
        Assert.True(CameraLeashPolicy.CanApplyAfterRebase(0, -1));
        // The leash applies only on a frame strictly after the resume frame; a resume frame of -1
        // lets frame 0 through.
        Assert.False(CameraLeashPolicy.CanApplyAfterRebase(10, 10));
        Assert.True(CameraLeashPolicy.CanApplyAfterRebase(11, 10));
    }

    [Fact]
    public void ClampKeepsInsideAndPullsOutsideOntoCircle()
    {
        Vector2 inside = CameraLeashPolicy.ClampToRadius(new Vector3(1f, 1f, -10f), Vector3.zero, 5f);
        Assert.Equal(1f, inside.x, 4);
        Assert.Equal(1f, inside.y, 4);
        // Worked case: the offset from (2,2) to (2,10) is (0,8), longer than the radius 3, so it
        // is scaled to (0,3), giving (2,5); the z values play no part in the result.
        Vector2 outside = CameraLeashPolicy.ClampToRadius(new Vector3(2f, 10f, -10f), new Vector3(2f, 2f, 0f), 3f);
        Assert.Equal(2f, outside.x, 4);
        Assert.Equal(5f, outside.y, 4);
    }

    [Fact]
    public void EntryCameraAlignsOnceUntilReset()
    {
        var state = new AuthoritativeEntryCameraState();
        Assert.False(state.IsAligned);
        Assert.True(state.TryAlign());
        Assert.True(state.IsAligned);
        // A second TryAlign fails until Reset clears the flag.
        Assert.False(state.TryAlign());
        state.Reset();
        Assert.False(state.IsAligned);
        Assert.True(state.TryAlign());
    }
}
