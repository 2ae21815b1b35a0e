using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Tests;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Exchange.Tests
{
    /// <summary>
    /// A window of the catalogue's suite "AL70 Window" as the editor builds it: two fields side by side,
    /// the left one a turn-tilt sash, the right one fixed glazing; with a horizontal and a vertical
    /// cross-section line, the user settings and the customization the exports take.
    /// </summary>
    public abstract class ExchangeConstruction : CatalogueConstruction, IDisposable
    {
        public const int Width = 800;
        public const int Height = 1480;

        protected ExchangeConstruction()
        {
            Directory = Path.Combine(Path.GetTempPath(), "Exchange.Tests." + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            UserSettings.GeneralSettings.OpeningSymbolView = (int)SymbolView.HandleBasedEurope;
        }

        protected string Directory { get; }

        protected UserSettings UserSettings { get; } = new UserSettings();

        protected CustomizationModel Customization { get; } = new CustomizationModel();

        protected Construction CreateWindow()
        {
            var construction = CreateConstruction(1, 2, Height, Width);
            var sash = SurfacesLeftToRight(construction)[0];
            Assert.Equal(ChangeInformationType.Changed, new ChangeSashTypeConstructionCommand(construction, SashType.TurnTiltInsideLeft, new[] { sash }).Execute());
            // As the editor edits the elevation information: the payload replaced in one transaction.
            using (construction.TransactionHandler.CreateScoped("EditElevationInformation"))
            {
                construction.ElevationGridPayload = construction.ElevationGridPayload with
                {
                    ElevationInformation = new ElevationInformation("Pos. 1", "Kommentar", "Beschreibung"),
                };
                construction.TransactionHandler.Commit();
            }
            return construction;
        }

        protected static CrossSectionLineContainer CrossSectionLines()
        {
            var container = new CrossSectionLineContainer();
            container.Items.Add(new CrossSectionLine(Alignment.Horizontal) { Position = Height / 2 });
            container.Items.Add(new CrossSectionLine(Alignment.Vertical) { Position = Width / 2 });
            return container;
        }

        public new void Dispose()
        {
            base.Dispose();
            System.IO.Directory.Delete(Directory, true);
        }
    }
}
