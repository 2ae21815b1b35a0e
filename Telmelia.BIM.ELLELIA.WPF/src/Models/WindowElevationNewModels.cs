/*
 * Models that tell the main window how to build its first construction. The abstract base holds
 * the startup information and the origin file path, and declares TryCreateConstruction. Each
 * subclass creates an empty construction and runs a creation command against its system container.
 * On a SystemProblem result it shows a translated error and returns false; otherwise it applies
 * the user's color settings and returns true. The size model builds from validated grid and
 * elevation values, while the lift-and-slide model first looks up the best variant for the chosen
 * type.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.Core;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models
{
    public abstract class MainWindowModel
    {
        public StartupInformations StartupInformations { get; }

        public string OriginFilePath { get; }

        protected MainWindowModel(StartupInformations startupInformations, string originFilePath)
        {
            StartupInformations = startupInformations ?? throw new ArgumentNullException(nameof(startupInformations));
            OriginFilePath = originFilePath ?? throw new ArgumentNullException(nameof(originFilePath));
        }

        /// <summary>
        /// Both subclasses set the out value before their command runs. A false result therefore
        /// still hands back a partly built construction, which callers should use only when the
        /// result is true.
        /// </summary>
        public abstract bool TryCreateConstruction(out Construction construction);

        protected Construction CreateBasicConstructionInstance()
        {
            return new Construction();
        }

        /// <summary>
        /// Shows the shared translated error about a suite that could not start with the chosen
        /// configuration, and returns the message box result. Both subclasses discard that result.
        /// </summary>
        protected bool ShowErrorMessageUnableToApplySystem()
        {
            return CustomMessageBox.ShowErrorMessage(GlobalTranslation.Instance.Tx(
                "Die gewählte Suite konnte mit der gewählten Konfiguration nicht gestartet werden.", 900, 609));
        }
    }

    /// <summary>
    /// Standard model based on a runtime creation.
    /// </summary>
    public sealed class MainWindowSizeModel : MainWindowModel
    {
        public int GridRows { get; }

        public int GridColumns { get; }

        public int ElevationWidth { get; }

        public int ElevationHeight { get; }

        public SystemContainer SystemContainer { get; }

        public MainWindowSizeModel(StartupInformations startupInformations, string originFilePath,
            SystemContainer systemContainer, int gridRows, int gridColumns, int elevationWidth, int elevationHeight)
            : base(startupInformations, originFilePath)
        {
            // All four values must be at least 1. The checks run before the null check on the
            // system container, so for example gridRows 0 together with a null container throws
            // ArgumentOutOfRangeException, not ArgumentNullException.
            if (gridRows <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(gridRows));
            }

            if (gridColumns <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(gridColumns));
            }

            if (elevationWidth <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationWidth));
            }

            if (elevationHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationHeight));
            }

            SystemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
            GridRows = gridRows;
            GridColumns = gridColumns;
            ElevationWidth = elevationWidth;
            ElevationHeight = elevationHeight;
        }

        public override bool TryCreateConstruction(out Construction construction)
        {
            construction = CreateBasicConstructionInstance();
            var createElevationConstructionCommand = new CreateElevationConstructionCommand(construction, SystemContainer, GridRows, GridColumns, ElevationHeight, ElevationWidth, false);
            // Only a SystemProblem result counts as failure; every other result is treated as
            // success.
            if (createElevationConstructionCommand.Execute() == ChangeInformationType.SystemProblem)
            {
                ShowErrorMessageUnableToApplySystem();
                return false;
            }
            else
            {
                // Colors are applied only after a successful creation, so a failed attempt leaves
                // the construction uncolored.
                ColorSettingsApplicator.LoadColorFrom(StartupInformations.UserSettings.ColorSettings, construction);
            }

            return true;
        }
    }

    /// <summary>
    /// Standard model modelling a defined state.
    /// </summary>
    public sealed class MainWindowLiftAndSlideModel : MainWindowModel
    {
        public LiftAndSlideType SelectedLiftAndSlideType { get; }

        public SystemContainer SystemContainer { get; }

        public MainWindowLiftAndSlideModel(StartupInformations startupInformations, string originFilePath,
            LiftAndSlideType selectedLiftAndSlideType, SystemContainer systemContainer)
            : base(startupInformations, originFilePath)
        {
            // Stored without checking. Whether the system container offers this type is only found
            // out in TryCreateConstruction.
            SelectedLiftAndSlideType = selectedLiftAndSlideType;
            SystemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        }

        public override bool TryCreateConstruction(out Construction construction)
        {
            construction = CreateBasicConstructionInstance();
            // The filter searches this system container for a variant of the selected type for the
            // new construction. The second out value is discarded.
            var liftAndSlideVariantFilter = new LiftAndSlideVariantFilter(SystemContainer, construction);
            if (!liftAndSlideVariantFilter.TryGetBestLiftAndSlideVariant(SelectedLiftAndSlideType, out var liftAndSlideVariant,
                out var _))
            {
                // A missing variant is thrown rather than reported as false, so callers of
                // TryCreateConstruction on this model must also expect an exception.
                throw new Exception("Unable to find variants with selected type.");
            }

            var createLiftAndSlideConstructionCommand =
                new CreateLiftAndSlideConstructionCommand(construction, SystemContainer, liftAndSlideVariant, 2000, 1000, false);
            // Handled the same way as in MainWindowSizeModel: a system problem shows the error and
            // returns false.
            if (createLiftAndSlideConstructionCommand.Execute() == ChangeInformationType.SystemProblem)
            {
                ShowErrorMessageUnableToApplySystem();
                return false;
            }
            else
            {
                ColorSettingsApplicator.LoadColorFrom(StartupInformations.UserSettings.ColorSettings, construction);
            }

            return true;
        }
    }
}
