/*
 * Lets the user edit the wall section of a construction in a dialog and stores the result.
 * EditWallSection gathers the section profiles from the root grid, the suite's data accessor and
 * the absolute field positions. It then seeds the dialog with a copy of the user's wall section
 * defaults and a configuration built from the current elevation payload. After confirmation, the
 * edited defaults go back into the user settings, and the payload's wall and sill information is
 * replaced inside one transaction.
 */
using System;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class WallSectionController
    {
        private readonly Construction _construction;
        private readonly UserSettings _userSettings;

        public WallSectionController(Construction construction, UserSettings userSettings)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _userSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
        }
        
        public bool EditWallSection()
        {
            ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
            IDataAccessor dataAccessor = elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
            
            IReadableGrid grid = _construction.RootGrid;
            FieldAbsolutes fieldAbsolutes = _construction.Size.CalculateAbsolutes();

            // A clone, so closing the dialog without confirming leaves the user settings
            // untouched.
            WallSectionSettings newWallSectionDefaults = _userSettings.WallSectionSettings.Clone();
            
            WallSectionTemplateSettings constructionWallSectionConfiguration = WallSectionConverter.CreateWallSectionConfiguration(elevationGridPayload);
            
            WallSectionProfileCollector wallSectionProfileCollector = new WallSectionProfileCollector(dataAccessor, grid, fieldAbsolutes);
            SectionElementSynchronizedContainer wallSectionProfile = wallSectionProfileCollector.Collect();

            WallSectionEditorViewModel viewModel = new WallSectionEditorViewModel(wallSectionProfile, newWallSectionDefaults)
            {
                WallSectionViewData =
                {
                    WallSectionConfiguration = constructionWallSectionConfiguration
                }
            };

            // On false nothing is written, neither the settings nor the construction.
            if (ViewFactory.Show<WallSectionEditorView>(viewModel, false) == false)
            {
                return false;
            }

            // This update happens outside the transaction below, so the construction's transaction
            // does not govern it.
            _userSettings.WallSectionSettings.ApplyFrom(newWallSectionDefaults);

            using (_construction.TransactionHandler.CreateScoped("EditWallSection"))
            {
                // A clone of the dialog's configuration, so the new payload holds no object the
                // view model still refers to.
                WallSectionTemplateSettings newWallSectionTemplateSettings = viewModel.WallSectionViewData.WallSectionConfiguration.Clone();

                // The payload is replaced by a copy through with, not changed in place, so the
                // construction sees the new value. The sill values the dialog does not edit stay.
                _construction.ElevationGridPayload = elevationGridPayload with
                {
                    WallInformation = WallSectionConverter.CreateWallInformation(newWallSectionTemplateSettings),
                    SillInformation = WallSectionConverter.CreateSillInformation(newWallSectionTemplateSettings, elevationGridPayload.SillInformation)
                };
                // The change is committed before the scope is left.
                _construction.TransactionHandler.Commit();
            }

            return true;
        }
    }
}
