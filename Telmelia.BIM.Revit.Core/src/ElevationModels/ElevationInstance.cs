/*
 * Holds one elevation instance as an immutable record: its Revit link, instance GUID and four text
 * fields, all set once in the constructor. Empty is a shared default whose fields are all empty
 * values.
 */
using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElevationInstance
    {
        public RevitLink RevitLink { get; }
        public Guid InstanceGuid { get; }
        public string Description { get; }
        public string LocationInObject { get; }
        public string AssignedFabricationLotName { get; }
        public string SimplyTag { get; }

        /// <summary>
        /// Built once when the class is initialized, so every read of Empty returns the same
        /// object.
        /// </summary>
        public static ElevationInstance Empty { get; } =
            new ElevationInstance(
                Core.ElevationModels.RevitLink.Empty, Guid.Empty, string.Empty, 
                string.Empty, string.Empty, string.Empty
                );

        public ElevationInstance(RevitLink revitLink, Guid instanceGuid, 
            string description, string locationInObject, 
            string assignedFabricationLotName, string simplyTag
            )
        {
            // The link, description and tag reject null. The location and lot name do not, so they
            // may hold null.
            RevitLink = revitLink ?? throw new ArgumentNullException(nameof(revitLink));
            InstanceGuid = instanceGuid;
            Description = description ?? throw new ArgumentNullException(nameof(description));
            LocationInObject = locationInObject;
            AssignedFabricationLotName = assignedFabricationLotName;
            SimplyTag = simplyTag ?? throw new ArgumentNullException(nameof(simplyTag));
        }
    }
}
