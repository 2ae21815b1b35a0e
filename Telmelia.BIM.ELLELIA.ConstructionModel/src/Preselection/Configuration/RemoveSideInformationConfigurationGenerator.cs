/*
 * Removes profile information the same way the profile-stripping generator does. It then lets a
 * caller-supplied callback adjust the sides of cells that lie away from the grid borders. The
 * callback is required and runs once for each qualifying side.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
{
    public sealed class RemoveSideInformationConfigurationGenerator : ConfigurationGenerator
    {
        private readonly Action<PreselectionWorkSide> _adjustSide;
        private readonly bool _completeProfileRemoval;

        public RemoveSideInformationConfigurationGenerator(
            PreselectionConfiguration originalConfiguration,
            bool completeProfileRemoval,
            Action<PreselectionWorkSide> adjustSide
        )
            : base(originalConfiguration)
        {
            this._completeProfileRemoval = completeProfileRemoval;
            this._adjustSide = adjustSide ?? throw new ArgumentNullException(nameof(adjustSide));
        }

        public override PreselectionConfiguration Generate()
        {
            var output = _completeProfileRemoval ? RemoveProfileRequirementCompletly() : RemoveProfileRequirement();

            for (int x = 0; x < output.Columns; x++)
            {
                for (int y = 0; y < output.Rows; y++)
                {
                    if (output[y, x] == null)
                        continue;

                    var item = output[y, x];
                    // Side1 is adjusted only outside the first column and the last row, and Side2
                    // only outside the first row and the last column. In a 3-by-3 grid, the cell
                    // at row 0, column 1 has Side1 adjusted but not Side2, and a 1-by-1 grid
                    // adjusts nothing.
                    bool edgeOnCornerXNotZero = x > 0 && y < output.Rows - 1;
                    bool edgeOnCornerYNotZero = y > 0 && x < output.Columns - 1;

                    if (edgeOnCornerXNotZero)
                        _adjustSide(item.Side1);

                    if (edgeOnCornerYNotZero)
                        _adjustSide(item.Side2);
                }
            }

            return new PreselectionConfiguration(output, OriginalConfiguration.StartItems);
        }
    }
}
