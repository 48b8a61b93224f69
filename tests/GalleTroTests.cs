using System.Reflection;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using Xunit;

public class GalleTroTests
{
    // GetAngle is the rule behind the trend line's colours in CallSuperTrend.
    [Fact]
    public void GetAngleTurnsAOneBarChangeInTicksIntoDegrees()
    {
        MethodInfo getAngle = typeof(GalleTro).GetMethod("GetAngle", BindingFlags.NonPublic | BindingFlags.Static);

        Assert.Equal(45.0, (double)getAngle.Invoke(null, new object[] { 102.5, 100.0, 0.25 }), 9);
        Assert.Equal(-16.699, (double)getAngle.Invoke(null, new object[] { 99.25, 100.0, 0.25 }), 3);
    }
}
