/*
 * Lets the user edit an elevation's name, comment and description in a dialog, and reports whether
 * a real change was confirmed.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class ElevationInformationController
    {
        public static bool TryEdit(ElevationInformation? elevationInformation, out ElevationInformation elevationInformationUpdated)
        {
            if (elevationInformation is null)
            {
                throw new ArgumentNullException(nameof(elevationInformation));
            }
            var viewModel = new ElevationInformationViewModel
            {
                NameText = { Value = elevationInformation.Name },
                CommentText = { Value = elevationInformation.Comment },
                DescriptionText = { Value = elevationInformation.Description }
            };

            var result = ViewFactory.Show<ElevationInformationView>(viewModel, false);
            // The out value is built from the dialog fields even when the dialog was cancelled, so
            // it stands for an accepted edit only when the method returns true.
            elevationInformationUpdated = new ElevationInformation(viewModel.NameText.Value, viewModel.CommentText.Value, viewModel.DescriptionText.Value);

            // Confirming without changing any field returns false, because Equals compares the
            // result against the original.
            return result && !elevationInformationUpdated.Equals(elevationInformation);
        }
    }
}
