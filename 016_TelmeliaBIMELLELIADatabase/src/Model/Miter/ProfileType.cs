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
        InsertionProfile
    }
}
