/*
 * Checks how a burning flag reports its health, reaching the nested FlagVisual type by reflection.
 * NewFlag writes the four burn fields directly, Health calls CurrentHealth at a chosen instant,
 * and Burning reads IsBurning, which is judged against the server clock rather than a passed time.
 */
using System;
using System.Reflection;
using WalkingSkeleton;
using WalkingSkeleton.Net;
using Xunit;

// FlagVisual is a private class nested in the controller, so it is reached by reflection.
public class FlagBurnTests
{
    static readonly Type Flag = typeof(WalkingSkeletonController).GetNestedType("FlagVisual", BindingFlags.NonPublic);

    static object NewFlag(int health, int hpAtBurnStart, long startMs, long endMs)
    {
        object flag = Activator.CreateInstance(Flag);
        Flag.GetField("Health").SetValue(flag, health);
        Flag.GetField("HpAtBurnStart").SetValue(flag, hpAtBurnStart);
        Flag.GetField("BurnStartedAtUnixMs").SetValue(flag, startMs);
        Flag.GetField("BurnEndsAtUnixMs").SetValue(flag, endMs);
        return flag;
    }

    static int Health(object flag, long nowMs) => (int)Flag.GetMethod("CurrentHealth").Invoke(flag, new object[] { nowMs });
    static bool Burning(object flag) => (bool)Flag.GetProperty("IsBurning").GetValue(flag);

    [Fact]
    public void HealthFallsFromBurnStartTowardZeroThenIsReportedHealth()
    {
        object flag = NewFlag(70, 80, 1_000, 11_000);
        Assert.Equal(80, Health(flag, 1_000));
        // With 80 health at the start of a 1,000 to 11,000 ms burn, 6,000 ms is halfway, so 80
        // falls to 40; one millisecond before the end it is still 1, and from the end on the
        // stored 70 is reported.
        Assert.Equal(40, Health(flag, 6_000));
        Assert.Equal(1, Health(flag, 10_999));
        Assert.Equal(70, Health(flag, 11_000));
        // A zero-length window means no burn, so the stored health is returned at any time.
        Assert.Equal(70, Health(NewFlag(70, 0, 0, 0), 6_000));
    }

    [Fact]
    public void BurningUntilTheBurnEndsByServerClock()
    {
        long now = ServerClock.NowUnixMs;
        Assert.True(Burning(NewFlag(50, 50, now - 1_000, now + 60_000)));
        Assert.False(Burning(NewFlag(50, 50, now - 60_000, now - 1_000)));
        Assert.False(Burning(NewFlag(50, 0, 0, 0)));
    }
}
