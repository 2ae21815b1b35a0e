/*
 * Holds the element being exported in a read-only object and validates it once in the constructor.
 * The building element models can then read name, description, material and heat values without
 * null checks.
 */
namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcElevation
    {
        public IfcElevation(string name, string description, string material, IfcElevationType elevationType, IfcHeatTransferValue heatTransferValue)
        {
            // Name and Material must be non-empty, but Description only has to be non-null, so an
            // empty description is accepted.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Value cannot be null or empty.", nameof(name));
            if (string.IsNullOrEmpty(material)) throw new ArgumentException("Value cannot be null or empty.", nameof(material));

            Name = name;
            Description = description ?? throw new ArgumentException("Value cannot be null or empty.", nameof(description));
            Material = material;
            ElevationType = elevationType;
            HeatTransferValue = heatTransferValue ?? throw new ArgumentNullException(nameof(heatTransferValue));
        }

        public string Name { get; }

        public string Description { get; }

        public string Material { get; }

        /// <summary>
        /// The enum value is stored unchecked, so a value cast from an undefined integer passes
        /// through.
        /// </summary>
        public IfcElevationType ElevationType { get; }

        public IfcHeatTransferValue HeatTransferValue { get; }
    }
}
