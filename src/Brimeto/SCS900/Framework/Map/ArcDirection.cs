namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The way an arc turns from its start to its end. Clockwise is the way azimuths grow.
    /// Several members are other names of one direction.
    /// </summary>
    public enum ArcDirection
    {
        Clockwise,
        CW = Clockwise,
        ARC_CLK = Clockwise,
        ArcClockwise = Clockwise,
        CounterClockwise,
        Counterclockwise = CounterClockwise,
        CCW = CounterClockwise,
        ARC_CC = CounterClockwise,
        ArcCounterClockwise = CounterClockwise
    }
}
