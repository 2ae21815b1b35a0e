namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Plain payload type for Hardware group nodes.
    /// </summary>
    public sealed class HardwareGroup : NodePayload
    {
        public GroupType GroupType { get; }

        public HardwareGroup(GroupType groupType)
        {
            // The group type is fixed for the lifetime of the payload.
            GroupType = groupType;
        }
    }
}
