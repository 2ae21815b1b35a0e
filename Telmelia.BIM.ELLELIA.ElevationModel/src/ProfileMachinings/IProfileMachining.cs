namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings
{
    /// <summary>
    /// A work step at a profile end (chop, notch or mitre) that a <see cref="ProfileConnections.ProfileConnection"/> lists.
    /// </summary>
    public interface IProfileMachining
    {
    }
}
