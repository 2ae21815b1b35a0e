namespace Telmelia.BIM.ELLELIA.Database.Model.Miter
{
    /// <summary>
    /// Role a profile plays in a mitre joint.
    /// </summary>
    public enum ProfileType
    {
        Frame,
        Mullion,
        SashProfile,
        BottomProfile,
        MeetingStile,
        GlazingBead,
        InsertionProfile,
        // Names 017 uses (BaseProfileConnectionFactory, InsertionProfileConnectionFactory, SashProfileConnectionFactory).
        BottomTransom = BottomProfile,
        Standard = Mullion,
        MiddleI = MeetingStile,
        Stack = SashProfile,
        TPlate = InsertionProfile,
        LockingPlate = GlazingBead,
        // A profile type of connection rules that 017 leaves out of every match.
        Universal = 7,
    }
}
