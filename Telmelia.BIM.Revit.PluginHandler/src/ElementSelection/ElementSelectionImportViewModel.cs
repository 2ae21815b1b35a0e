/*
 * Builds the rows and grid setup for a dialog that lists elevations to import, one row per
 * elevation. CreateElement turns an ElevationModel into a row that starts checked, attaches export
 * metadata and parameter description groups, and reacts to each check toggle by enabling Apply
 * only while some row is checked. GetColumns supplies the grid columns and their sort keys.
 * GetContextMenuItems builds bulk-edit submenus from the options offered by the checked rows, and
 * each submenu entry writes its value into every checked row that offers it. Elements, Apply and
 * SortElementsBy are used here but not declared, so they come from the base view model.
 */
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
    public sealed class ElementSelectionImportViewModel
        : ElementSelectionViewModel<ElementSelectionImportElement>
    {
        /// <summary>
        /// When false, rows are created non-checkable and the checkbox column is left out, so every
        /// row keeps the Checked value it was created with.
        /// </summary>
        private readonly bool _allowUserSelection;
        private readonly ParameterDescriptionGroupFactory _parameterDescriptionGroupFactory;
        private readonly EnvironmentSettings _settings;

        /// <summary>
        /// Null factory or settings throw at once.
        /// </summary>
        public ElementSelectionImportViewModel(bool allowUserSelection,
            ParameterDescriptionGroupFactory parameterDescriptionGroupFactory, EnvironmentSettings settings)
        {
            _allowUserSelection = allowUserSelection;
            _parameterDescriptionGroupFactory = parameterDescriptionGroupFactory ?? throw new ArgumentNullException(nameof(parameterDescriptionGroupFactory));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public ElementSelectionImportElement CreateElement(ElevationModel elevation)
        {
            if (elevation == null)
            {
                throw new ArgumentNullException(nameof(elevation));
            }

            // Rows start checked, so by default every listed elevation is included in the import.
            var result = new ElementSelectionImportElement(_settings, elevation)
            {
                Checkable = _allowUserSelection,
                Checked = true,
            };

            // The handler captures this view model and recomputes CanContinue on every toggle, so
            // unchecking the last checked row disables Apply. It does not set Apply's state before
            // the first toggle.
            result.OnCheckedChanged += (object sender, ObjectInterchangedArguments<bool> e) =>
            {
                Apply.IsEnabled = CanContinue();
            };

            Metadata metadata = elevation.Project.Metadata;
            // The "is object" test is a null check. Export info is shown only when metadata exists
            // and is not deprecated; the timestamp is formatted with the current UI culture.
            if (metadata is object && !metadata.IsDeprecated())
            {
                TextWithTitle[] items = new TextWithTitle[]
                {
                    new TextWithTitle(TranslationSingleton.Instance.Tx("Exportdatum:", 1000, 487), metadata.ExportTimestamp.ToString(CultureInfo.CurrentUICulture)),
                    new TextWithTitle(TranslationSingleton.Instance.Tx("Programmname:", 1000, 488), metadata.ProductName),
                    new TextWithTitle(TranslationSingleton.Instance.Tx("Version:", 1000, 489), metadata.FileVersion)
                };
                result.InformationItems.AddRange(items);
            }

            // Only parameters that carry a value are kept, so empty parameters produce no
            // description entries.
            List<UnlinkedParameter> unlinkedParameters = UnlinkedParameterFactory
            .CreateElevationParameter(
                _settings,
                elevation)
                    .Where(unlinkedParameter => unlinkedParameter.HasValue)
                    .ToList();

            IReadOnlyList<ParameterDescriptionGroup> parameterDescriptionGroups = _parameterDescriptionGroupFactory.Create(unlinkedParameters);
            result.ParameterDescriptionGroups.AddRange(parameterDescriptionGroups);

            return result;
        }

        /// <summary>
        /// Columns are yielded in display order. Each sort action hands SortElementsBy a key
        /// selector and the requested direction.
        /// </summary>
        protected override IEnumerable<ColumnTemplate> GetColumns()
        {
            if (_allowUserSelection)
            {
                var column = new CheckBoxColumnTemplate(nameof(ElementSelectionImportElement.Checked), null);
                // The key is the negated Checked flag, so an ascending sort lists checked rows
                // first. For example, rows checked true and false get keys false and true, and
                // false sorts first.
                column.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => !importElement.Checked, args);
                yield return column;
            }

            var nameColumn = new TextColumnTemplate(nameof(ElementSelectionImportElement.Name));
            nameColumn.Header = TranslationSingleton.Instance.Tx("Name", 1000, 15);
            nameColumn.DefaultColumn = true;
            nameColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.Name, args);
            yield return nameColumn;

            var supplierColumn = new TextColumnTemplate(nameof(ElementSelectionImportElement.Supplier));
            supplierColumn.Header = TranslationSingleton.Instance.Tx("Systemgeber", 1000, 85);
            supplierColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.Supplier, args);
            yield return supplierColumn;

            var systemColumn = new TextColumnTemplate(nameof(ElementSelectionImportElement.System));
            systemColumn.Header = TranslationSingleton.Instance.Tx("System", 1000, 86);
            systemColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.System, args);
            yield return systemColumn;

            // The combo column binds the row's ElementCategory Items and SelectedItem and shows
            // each item's DisplayText. Sorting uses the classification of the selected item.
            var categoryColumn = new ComboBoxColumnTemplate(
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ComboItemSource<ElementSelectionImportElementCategory>.Items)),
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ComboItemSource<ElementSelectionImportElementCategory>.SelectedItem)), nameof(ElementSelectionImportElementCategory.DisplayText));
            categoryColumn.Header = TranslationSingleton.Instance.Tx("Familienkategorie", 1000, 517);
            categoryColumn.Width = 150;
            categoryColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.ElementCategory.SelectedItem.Classification, args);
            yield return categoryColumn;

            // nameof yields only the member name, so the Items, SelectedItem and DisplayText paths
            // are the same strings for the hosting source. The paths resolve against the row's
            // actual ElementHosting at runtime. Sorting uses the selected item's Tag.
            var hostingColumn = new ComboBoxColumnTemplate(
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementHosting), nameof(ComboItemSource<ElementSelectionImportElementCategory>.Items)),
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementHosting), nameof(ComboItemSource<ElementSelectionImportElementCategory>.SelectedItem)), nameof(ElementSelectionImportElementCategory.DisplayText));
            hostingColumn.Header = TranslationSingleton.Instance.Tx("Familientyp", 1000, 518);
            hostingColumn.Width = 150;
            hostingColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.ElementHosting.SelectedItem.Tag, args);
            yield return hostingColumn;

            var shapeColumn = new ComboBoxColumnTemplate(
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementShape), nameof(ComboItemSource<ElementSelectionImportElementCategory>.Items)),
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementShape), nameof(ComboItemSource<ElementSelectionImportElementCategory>.SelectedItem)), nameof(ElementSelectionImportElementCategory.DisplayText));
            shapeColumn.Header = TranslationSingleton.Instance.Tx("Familienform", 1000, 539);
            shapeColumn.Width = 150;
            shapeColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.ElementShape.SelectedItem.Tag, args);
            yield return shapeColumn;

            // The binding path is the plain string "Width" from nameof, resolved against the row.
            // Sorting reads Elevation.Width directly.
            var widthColumn = new TextColumnTemplate(nameof(ElevationModel.Width));
            widthColumn.Header = TranslationSingleton.Instance.Tx("Breite", 1000, 16);
            widthColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.Elevation.Width, args);
            yield return widthColumn;

            var heightColumn = new TextColumnTemplate(nameof(ElevationModel.Height));
            heightColumn.Header = TranslationSingleton.Instance.Tx("Höhe", 1000, 17);
            heightColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.Elevation.Height, args);
            yield return heightColumn;

            // This is an editable, right-aligned text box. It is bound through the selected
            // category item's SillHeight to InputValue, so the value shown belongs to whichever
            // category is selected and switches when the category changes. Sorting uses
            // SillHeight.Value, not the input text.
            var sillheightColumn = new TextBoxColumnTemplate(
                ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ComboItemSource<ElementSelectionImportElementCategory>.SelectedItem), nameof(ElementSelectionImportElementCategory.SillHeight), nameof(Telmelia.BIM.Revit.Dialogs.Settings.ViewModels.IntegerValueViewModel.InputValue)),
                HorizontalAlignment.Right);
            sillheightColumn.Header = TranslationSingleton.Instance.Tx("Schwelle/Brüstung", 1000, 503);
            sillheightColumn.Width = 125;
            sillheightColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.ElementCategory.SelectedItem.SillHeight.Value, args);
            yield return sillheightColumn;

            // Sorting the image column groups rows by the elevation's shape.
            var imageColumn = new ImageColumnTemplate(nameof(ElementSelectionImportElement.Image), nameof(ElementSelectionImportElement.ImageDescription));
            imageColumn.Header = TranslationSingleton.Instance.Tx("Info", 1000, 441);
            imageColumn.OnColumnSortAction = (ListSortDirection args) => SortElementsBy(importElement => importElement.Elevation.ElevationShape, args);
            yield return imageColumn;
        }

        /// <summary>
        /// Each submenu is yielded only if it ended up with at least one entry. The "== true" form
        /// treats a null selected row the same as a non-checkable one, so no selection entry
        /// appears.
        /// </summary>
        protected override IEnumerable<ContextMenuItem> GetContextMenuItems()
        {
            if (Elements.SelectedItem?.Checkable == true)
            {
                yield return GetSelectionContextMenuItem();
            }

            // The parent entries have empty click handlers; only their child entries act.
            HashSet<ElementClassification> commonClassification = GetAvailableClassifications();
            var contextMenuItemClassification = new ContextMenuItem(TranslationSingleton.Instance.Tx("Familienkategorie", 1000, 517), (object s, EventArgs e) => { });
            // Entries are offered in the fixed order Door, Window, RevealTrim. A classification
            // outside these three never gets an entry, even if some row offers it.
            if (commonClassification.Contains(ElementClassification.Door))
            {
                contextMenuItemClassification.Items.Add(ContextMenuItemFrom(ElementClassification.Door));
            }

            if (commonClassification.Contains(ElementClassification.Window))
            {
                contextMenuItemClassification.Items.Add(ContextMenuItemFrom(ElementClassification.Window));
            }

            if (commonClassification.Contains(ElementClassification.RevealTrim))
            {
                contextMenuItemClassification.Items.Add(ContextMenuItemFrom(ElementClassification.RevealTrim));
            }

            if (contextMenuItemClassification.Items.Count > 0)
            {
                yield return contextMenuItemClassification;
            }

            HashSet<FamilyHostingBehavior> commonHostings = GetAvailableHostings();
            var contextMenuItemHosting = new ContextMenuItem(TranslationSingleton.Instance.Tx("Familientyp", 1000, 518), (object s, EventArgs e) => { });
            // Only Wall and None are offered, in that order.
            if (commonHostings.Contains(FamilyHostingBehavior.Wall))
            {
                contextMenuItemHosting.Items.Add(ContextMenuItemFrom(FamilyHostingBehavior.Wall));
            }

            if (commonHostings.Contains(FamilyHostingBehavior.None))
            {
                contextMenuItemHosting.Items.Add(ContextMenuItemFrom(FamilyHostingBehavior.None));
            }

            if (contextMenuItemHosting.Items.Count > 0)
            {
                yield return contextMenuItemHosting;
            }

            HashSet<ElevationShape> commonShapes = GetAvailableShapes();
            var contextMenuItemShape = new ContextMenuItem(TranslationSingleton.Instance.Tx("Familienform", 1000, 540), (object s, EventArgs e) => { });
            // The Rectangular entry also appears when only RoundedTop is available, but clicking
            // it sets Rectangular. SetShape changes only rows that offer Rectangular, so a row
            // offering just RoundedTop and Position stays as it is.
            if (commonShapes.Contains(ElevationShape.Rectangular) || commonShapes.Contains(ElevationShape.RoundedTop))
            {
                contextMenuItemShape.Items.Add(ContextMenuItemFrom(ElevationShape.Rectangular));
            }

            if (commonShapes.Contains(ElevationShape.Position))
            {
                contextMenuItemShape.Items.Add(ContextMenuItemFrom(ElevationShape.Position));
            }

            if (contextMenuItemShape.Items.Count > 0)
            {
                yield return contextMenuItemShape;
            }
        }

        /// <summary>
        /// Each overload labels the entry with the translated enum name and binds the click to the
        /// matching setter. The lambda captures the value.
        /// </summary>
        private ContextMenuItem ContextMenuItemFrom(ElementClassification value)
            => new ContextMenuItem(EnumTranslation.Get(value), (object s, EventArgs e) => SetClassification(value));

        private ContextMenuItem ContextMenuItemFrom(FamilyHostingBehavior value)
            => new ContextMenuItem(EnumTranslation.Get(value), (object s, EventArgs e) => SetHosting(value));

        private ContextMenuItem ContextMenuItemFrom(ElevationShape value)
            => new ContextMenuItem(EnumTranslation.Get(value), (object s, EventArgs e) => SetShape(value));

        /// <summary>
        /// This is a union over the checked rows, so it holds every classification offered by at
        /// least one checked row, not only those shared by all. For example, Door and Window on one
        /// row and Window and RevealTrim on another give all three. With no rows checked the set is
        /// empty, and the submenu is omitted.
        /// </summary>
        private HashSet<ElementClassification> GetAvailableClassifications()
        {
            var commonClassification = new HashSet<ElementClassification>();

            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                commonClassification.UnionWith(element.ElementCategory.Items.Select(item => item.Classification));
            }

            return commonClassification;
        }

        /// <summary>
        /// Each checked row gets the first category item with this classification. Checked rows
        /// lacking one, and all unchecked rows, keep their selection.
        /// </summary>
        private void SetClassification(ElementClassification classification)
        {
            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                ElementSelectionImportElementCategory item = element.ElementCategory.Items.FirstOrDefault((item) => item.Classification == classification);
                if (item != null)
                {
                    element.ElementCategory.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// This works like GetAvailableClassifications: it takes the union of hosting tags across
        /// the checked rows.
        /// </summary>
        private HashSet<FamilyHostingBehavior> GetAvailableHostings()
        {
            var availableHosting = new HashSet<FamilyHostingBehavior>();

            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                availableHosting.UnionWith(element.ElementHosting.Items.Select(item => item.Tag));
            }

            return availableHosting;
        }

        /// <summary>
        /// The first matching hosting item is selected on each checked row that offers it; other
        /// rows are untouched.
        /// </summary>
        private void SetHosting(FamilyHostingBehavior hosting)
        {
            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                ComboItem<FamilyHostingBehavior> item = element.ElementHosting.Items.FirstOrDefault((item) => item.Tag == hosting);
                if (item != null)
                {
                    element.ElementHosting.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// This is the union of shape tags across the checked rows. It is empty when nothing is
        /// checked.
        /// </summary>
        private HashSet<ElevationShape> GetAvailableShapes()
        {
            var commonShapes = new HashSet<ElevationShape>();

            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                commonShapes.UnionWith(element.ElementShape.Items.Select(item => item.Tag));
            }

            return commonShapes;
        }

        /// <summary>
        /// Only checked rows offering the exact shape tag change. The Rectangular menu entry relies
        /// on this when RoundedTop is the only option.
        /// </summary>
        private void SetShape(ElevationShape shape)
        {
            foreach (ElementSelectionImportElement element in Elements.Items.Where(element => element.Checked))
            {
                ComboItem<ElevationShape> item = element.ElementShape.Items.FirstOrDefault((item) => item.Tag == shape);
                if (item != null)
                {
                    element.ElementShape.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// This is false for an empty list or when every row is unchecked, which keeps Apply
        /// disabled in both cases.
        /// </summary>
        private bool CanContinue()
        {
            return Elements.Items.Any(element => element.Checked);
        }

        // Localization
        protected override string GetTextTitle()
            => TranslationSingleton.Instance.Tx("Element importieren", 1000, 30);

        protected override string GetTextInformationTitle()
            => TranslationSingleton.Instance.Tx("Exportinformationen", 1000, 490);

        protected override string GetTextDescription()
            => TranslationSingleton.Instance.Tx("Bitte selektieren Sie die gewünschten Elemente für den Import.", 1000, 84);
    }
}
