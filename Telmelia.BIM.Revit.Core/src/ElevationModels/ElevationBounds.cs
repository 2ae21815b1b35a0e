/*
 * Bundles three ElevationSubBounds for inner, outer and total size into one object that cannot
 * change after construction. The constructor rejects null for each, so readers can use all three
 * without null checks.
 */
using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElevationBounds
    {
        #region Constructors

        public ElevationBounds(
                ElevationSubBounds innerSize,
                ElevationSubBounds outerSize,
                ElevationSubBounds totalSize)
        {
            // Arguments are checked in order, so the exception names the first null one.
            InnerSize = innerSize ?? throw new ArgumentNullException(nameof(innerSize));
            OuterSize = outerSize ?? throw new ArgumentNullException(nameof(outerSize));
            TotalSize = totalSize ?? throw new ArgumentNullException(nameof(totalSize));
        }
        #endregion

        #region Properties

        public ElevationSubBounds InnerSize { get; }
        public ElevationSubBounds OuterSize { get; }
        public ElevationSubBounds TotalSize { get; }

        #endregion
    }
}
