/*
 * Exposes the PDF export options (perspective, section cuts, position image, paper size) and
 * writes each change straight back into the user's export settings held by
 * ExportInformationsModel. The three observable options are seeded from those settings and carry
 * callbacks that store each new value. Paper size is a two-item combo whose change handler is
 * attached only after the stored size has been selected. Export builds an OverviewController from
 * the model's construction, cross-section lines, general settings, branding and the current
 * choices. It then creates the overview model, writes the report at the selected paper size and
 * disposes the model.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using Telmelia.Framework.Translation;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF.Reporting.Controller;
using Telmelia.BIM.ELLELIA.WPF.Reporting.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class PdfExportSettingsViewModel : FileExportSettingsViewModel
    {
        /// <summary>
        /// Supplies both the settings that choices are saved to and the construction data that
        /// Export reports on.
        /// </summary>
        private readonly ExportInformationsModel _exportInformationsModel;

        public ComboItemSource<PaperKindItem> PaperKindSource { get; } = new ComboItemSource<PaperKindItem>();

        public PdfExportSettingsViewModel(ExportInformationsModel exportInformationsModel)
        {
            _exportInformationsModel = exportInformationsModel ?? throw new ArgumentNullException(nameof(exportInformationsModel));

            CreatePaperKindCollection();

            // The settings keep the perspective as an int, so it is cast to SectionPerspective
            // here and back to int when saved.
            PerspectiveView = new ObservableObject<SectionPerspective>((SectionPerspective)exportInformationsModel.UserSettings.ExportSettings.PdfView, OnPerspectiveViewChanged);
            ExportCuts = new ObservableObject<bool>(exportInformationsModel.UserSettings.ExportSettings.PdfCutting, OnExportCutsChanged);
            ExportPositionImage = new ObservableObject<bool>(exportInformationsModel.UserSettings.ExportSettings.PdfImage, OnExportPositionImageChanged);
        }

        private void OnPerspectiveViewChanged(object sender, ObjectInterchangedArguments<SectionPerspective> arguments)
        {
            _exportInformationsModel.UserSettings.ExportSettings.PdfView = (int)arguments.ReplacingObject;
        }

        private void OnExportCutsChanged(object sender, ObjectInterchangedArguments<bool> arguments)
        {
            _exportInformationsModel.UserSettings.ExportSettings.PdfCutting = arguments.ReplacingObject;
        }

        private void OnExportPositionImageChanged(object sender, ObjectInterchangedArguments<bool> arguments)
        {
            _exportInformationsModel.UserSettings.ExportSettings.PdfImage = arguments.ReplacingObject;
        }

        private void OnPaperKindChanged(object sender, ObjectInterchangedArguments<PaperKindItem> arguments)
        {
            // A cleared selection leaves the stored format unchanged.
            if(arguments.ReplacingObject == null)
            {
                return;
            }

            // The PaperKind enum value is stored as its int, the form CreatePaperKindCollection
            // compares against.
            _exportInformationsModel.UserSettings.ExportSettings.PdfFormat = (int)arguments.ReplacingObject.PaperKind;
        }

        private void CreatePaperKindCollection()
        {
            PaperKindSource.Items.Add(new PaperKindItem(PaperKind.A4));
            PaperKindSource.Items.Add(new PaperKindItem(PaperKind.Letter));

            // When the stored format is neither of these, the first offered size is selected.
            PaperKindSource.SelectedItem = PaperKindSource.Items.FirstOrDefault(paperKindItem => (int)paperKindItem.PaperKind == _exportInformationsModel.UserSettings.ExportSettings.PdfFormat)
                ?? PaperKindSource.Items.First();
            // Subscribing after the initial selection means setting it never reaches
            // OnPaperKindChanged; only later selections are saved.
            PaperKindSource.OnSelectedItemChanged += OnPaperKindChanged;
        }

        public string PdfOptionsText => GlobalTranslation.Instance.Tx("PDF-Einstellungen");

        public string ExportCutsText => GlobalTranslation.Instance.Tx("Schnittzeichnungen exportieren");

        public string ExportPositionImageText => GlobalTranslation.Instance.Tx("Positionsbild exportieren");

        public string InteriorPerspectiveText => GlobalTranslation.Instance.Tx("Innenansicht");

        public string ExteriorPerspectiveText => GlobalTranslation.Instance.Tx("Außenansicht");

        public string PerspectiveText => GlobalTranslation.Instance.Tx("Ansicht");

        public string PaperKindText => GlobalTranslation.Instance.Tx("Papierformat");

        public override void Export(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }

            // The opening symbol view and the heat transfer flag come from the general settings,
            // not from choices in this dialog.
            var overviewController = new OverviewController(_exportInformationsModel.Construction, _exportInformationsModel.CrossSectionLineContainer)
            {
                SectionPerspective = PerspectiveView.Value,
                SymbolView = (SymbolView)_exportInformationsModel.UserSettings.GeneralSettings.OpeningSymbolView,
                HeatTransferCalculation = _exportInformationsModel.UserSettings.GeneralSettings.HeatTransferCalculation,
                ExportPositionImage = ExportPositionImage.Value,
                ExportSectionCuts = ExportCuts.Value,
                BrandingManufacturer = _exportInformationsModel.CustomizationModel.Branding.Manufacturer,
                BrandingHomepageUrl = _exportInformationsModel.CustomizationModel.Branding.ManufacturerHomepageUrl
            };

            // The overview model is disposed once the report is written, also when ExportReport
            // throws.
            using (var overviewModel = overviewController.CreateOverviewModel())
            {
                OverviewController.ExportReport(overviewModel, PaperKindSource.SelectedItem.PaperKind, filename);
            }
        }

        public override string CreateFilter(string recommendedName)
        {
            if (recommendedName == null)
            {
                throw new ArgumentNullException(nameof(recommendedName));
            }

            // For a recommended name "Plan" this gives "PDF-Plan (*.pdf)|*.pdf", a file dialog
            // filter with one description and one pattern.
            return "PDF-" + recommendedName + " (*.pdf)|*.pdf";
        }

        public override string DefaultExt => "*.pdf";

        public ObservableObject<bool> ExportCuts { get; }

        public ObservableObject<bool> ExportPositionImage { get; }

        public ObservableObject<SectionPerspective> PerspectiveView { get; }
    }
}
