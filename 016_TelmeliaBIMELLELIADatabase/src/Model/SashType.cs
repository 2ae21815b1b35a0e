namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Explicit values up to 26; the sliding types start at 100 and count up implicitly, so
    /// FixedSlide is 103 and OpenRightSlide is 105.
    /// </summary>
    public enum SashType
    {
        Unknown = 0,
        Frame = 1,
        FixedOutside = 2,
        FixedInside = 3,
        Panel = 4,
        FixedCasement = 5,
        TurnTiltInsideLeft = 6,
        TurnTiltInsideRight = 7,
        TurnInsideLeft = 8,
        TurnInsideRight = 9,
        TiltBeforeTurnLeft = 10,
        TiltBeforeTurnRight = 11,
        BottomHungInsideLeft = 12,
        BottomHungInsideRight = 13,
        TurnOutsideLeft = 14,
        TurnOutsideRight = 15,
        TopHungOutsideOpen = 16,
        DoorInsideLeft = 17,
        DoorInsideRight = 18,
        DoorOutsideLeft = 19,
        DoorOutsideRight = 20,
        TurnTiltOutsideLeft = 21,
        TurnTiltOutsideRight = 22,
        TiltBeforeTurnOutsideLeft = 23,
        TiltBeforeTurnOutsideRight = 24,
        BottomHungOutsideLeft = 25,
        BottomHungOutsideRight = 26,
        FixedLiftAndSlide = 100,
        OpenLeftLiftAndSlide,
        OpenRightLiftAndSlide,
        FixedSlide,
        OpenLeftSlide,
        OpenRightSlide
    }
}
