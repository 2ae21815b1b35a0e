/*
 * Builds the rows and grid layout for a dialog that imports elevations. CreateElement turns each
 * ElevationModel into a row that starts checked. Each row gets export metadata as information
 * items and parameter groups built from those of its unlinked parameters that hold a value.
 * GetColumns describes the grid columns and how each one sorts. ContextMenuItems offers bulk check
 * and uncheck, plus bulk setting of family category and family type on the checked rows. Every
 * row's checked-change handler calls SetCanContinue, and GetCanContinue allows continuing while
 * any row is checked.
 */
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Models;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
    /// <summary>
    /// Rows are ElementSelectionImportElement instances, and the base class holds them in Elements
    /// and exposes SelectedElement and the sorting helpers.
    /// </summary>
    public sealed class ElementSelectionImportViewModel : ElementSelectionViewModel<ElementSelectionImportElement>
    {
        /// <summary>
        /// When false, rows are created with Checkable false but Checked true, and the checkbox
        /// column and the selection submenu are not offered.
        /// </summary>
        private readonly bool _allowUserSelection;

        private readonly ParameterDescriptionGroupFactory _parameterDescriptionGroupFactory;

        private readonly EnvironmentSettings _settings;

        /// <summary>
        /// allowUserSelection is a plain flag; the factory and settings are required and a null for
        /// either throws ArgumentNullException.
        /// </summary>
        public ElementSelectionImportViewModel(bool allowUserSelection,
                                               ParameterDescriptionGroupFactory parameterDescriptionGroupFactory,
                                               EnvironmentSettings settings)
        {
            _allowUserSelection            = allowUserSelection;
            _parameterDescriptionGroupFactory = parameterDescriptionGroupFactory
                                             ?? throw new ArgumentNullException(nameof(parameterDescriptionGroupFactory));
            _settings                      = settings
                                             ?? throw new ArgumentNullException(nameof(settings));
        }

        public ElementSelectionImportElement CreateElement(ElevationModel elevation)
        {
            if (elevation == null) { throw new ArgumentNullException(nameof(elevation)); }

            // Checked is set in the initializer before the handler below is attached, so this
            // first assignment does not trigger SetCanContinue.
            var element = new ElementSelectionImportElement(_settings, elevation)
            {
                Checkable = _allowUserSelection,
                Checked   = true
            };
            // Every toggle re-evaluates whether the dialog may continue through GetCanContinue;
            // without this the OK state would not follow the user's checks.
            element.OnCheckedChanged += (_, __) => { SetCanContinue(); };

            var metadata = elevation.Project.Metadata;
            // Export information is added only when metadata exists and is not deprecated;
            // otherwise the row keeps no information items from this step.
            if (   metadata != null
                && !metadata.IsDeprecated())
            {
                var informationItems = new[]
                {
                    new TextWithTitle(GlobalTranslation.Instance.Tx("Exportdatum:"   , 1000, 487), metadata.ExportTimestamp.ToString(CultureInfo.CurrentUICulture)),
                    new TextWithTitle(GlobalTranslation.Instance.Tx("Programmname:"  , 1000, 488), metadata.ProductName),
                    new TextWithTitle(GlobalTranslation.Instance.Tx("Version:"       , 1000, 489), metadata.FileVersion),
                };
                element.InformationItems.AddRange(informationItems);
            }

            // A new factory is created per element, built from the same environment settings the
            // row itself receives.
            var unlinkedParameterFactory = new ElevationUnlinkedParameterFactory(_settings);
            // Only parameters that hold a value are kept; for example, five unlinked parameters of
            // which two have values yield a list of two.
            var unlinkedParameters = unlinkedParameterFactory
                .Create(elevation)
                .Where(parameter => parameter.HasValue)
                .ToList();

            // The filtered parameters are grouped into description groups that the row shows
            // alongside its information items.
            var parameterGroups = _parameterDescriptionGroupFactory
                .CreateFromUnlinkedParameters(unlinkedParameters);

            element.ParameterDescriptionGroups.AddRange(parameterGroups);

            return element;
        }

        /// <summary>
        /// An iterator, so columns are produced lazily in this order: ten with user selection, nine
        /// without the leading checkbox column.
        /// </summary>
        protected override IEnumerable<ColumnTemplate> GetColumns()
        {
            if (_allowUserSelection)
            {
                yield return new CheckBoxColumnTemplate(nameof(ElementSelectionImportElement.Checked))
                {
                    OnColumnSortAction = args =>
                                         {
                                             // Sorting by the negated flag means an ascending sort
                                             // puts checked rows first, since false orders before
                                             // true.
                                             SortElementsBy(importElement => !importElement.Checked, args.SortDirection);
                                         },
                };
            }

            yield return new TextColumnTemplate(nameof(ElementSelectionImportElement.Name))
            {
                Header = GlobalTranslation.Instance.Tx("Name", 1000, 15),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.Name, args.SortDirection);
                                     },
            };

            yield return new TextColumnTemplate(nameof(ElementSelectionImportElement.Supplier))
            {
                Header = GlobalTranslation.Instance.Tx("Systemgeber", 1000, 85),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.Supplier, args.SortDirection);
                                     },
            };

            yield return new TextColumnTemplate(nameof(ElementSelectionImportElement.System))
            {
                Header = GlobalTranslation.Instance.Tx("System", 1000, 86),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.System, args.SortDirection);
                                     },
            };

            // The combo box binds its item list and selected item through the row's
            // ElementCategory, and shows each item's DisplayText.
            yield return new ComboBoxColumnTemplate(ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ElementSelectionImportElementCategory.Items)),
                                                    ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ElementSelectionImportElementCategory.SelectedItem)),
                                                    nameof(ElementSelectionImportElementCategory.DisplayText))
            {
                Header = GlobalTranslation.Instance.Tx("Familienkategorie", 1000, 517),
                Width  = 165,
                OnColumnSortAction = args =>
                                     {
                                         // Sorting uses the classification of the currently
                                         // selected category item, not the displayed text.
                                         SortElementsBy(importElement => importElement.ElementCategory.SelectedItem.Classification, args.SortDirection);
                                     },
            };

            // Same pattern as the category column, bound through ElementHosting and sorted by the
            // selected item's hosting behavior.
            yield return new ComboBoxColumnTemplate(ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementHosting), nameof(ElementSelectionImportElementHosting.Items)),
                                                    ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementHosting), nameof(ElementSelectionImportElementHosting.SelectedItem)),
                                                    nameof(ElementSelectionImportElementHosting.DisplayText))
            {
                Header = GlobalTranslation.Instance.Tx("Familientyp", 1000, 518),
                Width  = 165,
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.ElementHosting.SelectedItem.HostingBehavior, args.SortDirection);
                                     },
            };

            // The header sorts by the elevation's own width value rather than by the displayed
            // cell text.
            yield return new TextColumnTemplate(nameof(ElevationModel.Width))
            {
                Header = GlobalTranslation.Instance.Tx("Breite", 1000, 16),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.Elevation.Width, args.SortDirection);
                                     },
            };

            yield return new TextColumnTemplate(nameof(ElevationModel.Height))
            {
                Header = GlobalTranslation.Instance.Tx("Höhe", 1000, 17),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.Elevation.Height, args.SortDirection);
                                     },
            };

            // The editable cell binds to ElementCategory.SelectedItem.SillHeight.InputValue and is
            // right-aligned.
            yield return new TextBoxColumnTemplate(ColumnTemplate.BuildBinding(nameof(ElementSelectionImportElement.ElementCategory), nameof(ElementSelectionImportElementCategory.SelectedItem), nameof(ElementSelectionImportElementCategory.SillHeight), "InputValue"),
                                                   System.Windows.HorizontalAlignment.Right)
            {
                Header = GlobalTranslation.Instance.Tx("Höhe Schwelle/Brüstung", 1000, 519),
                Width  = 165,
                OnColumnSortAction = args =>
                                     {
                                         // Sorting uses SillHeight.Value rather than the bound
                                         // InputValue text.
                                         SortElementsBy(importElement => importElement.ElementCategory.SelectedItem.SillHeight.Value, args.SortDirection);
                                     },
            };

            // Shows each row's Image with ImageDescription as its description, and sorts by the
            // elevation's shape.
            yield return new ImageColumnTemplate("Image", "ImageDescription")
            {
                Header = GlobalTranslation.Instance.Tx("Info", 1000, 441),
                OnColumnSortAction = args =>
                                     {
                                         SortElementsBy(importElement => importElement.Elevation.ElevationShape, args.SortDirection);
                                     },
            };
        }

        /// <summary>
        /// Rebuilt on every read as an iterator, so the offered options reflect the checked rows at
        /// the moment the menu is requested.
        /// </summary>
        public override IEnumerable<ContextMenuItem> ContextMenuItems
        {
            get
            {
                // The selection submenu appears only when the focused row is checkable; its parent
                // entry has an empty action because it only holds the two children.
                if (SelectedElement?.Checkable == true)
                {
                    var selectionContextMenu = new ContextMenuItem(GlobalTranslation.Instance.Tx("Selektion", 1000, 525), (s, _) => { });

                    selectionContextMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Alle", 1000, 526), SetAllChecked));
                    selectionContextMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Keine", 1000, 527), SetAllUnchecked));

                    yield return selectionContextMenu;
                }

                // Options come from the union over checked rows; for example, one row offering
                // Window and Door and another offering CurtainWall yields all three entries.
                var availableClassifications = GetAvailableClassifications();
                var classificationMenu       = new ContextMenuItem(GlobalTranslation.Instance.Tx("Familienkategorie", 1000, 517), (s, _) => { });
                // Entries are added in a fixed order (window, door, curtain wall) regardless of
                // the order in which rows offer them.
                if (availableClassifications.Contains(ElementClassification.Window))
                {
                    classificationMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Fensterelement", 1000, 51), (s, _) => { SetClassification(ElementClassification.Window); }));
                }
                if (availableClassifications.Contains(ElementClassification.Door))
                {
                    classificationMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Türelement", 1000, 52), (s, _) => { SetClassification(ElementClassification.Door); }));
                }
                if (availableClassifications.Contains(ElementClassification.CurtainWall))
                {
                    classificationMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Fassadenelement", 1000, 53), (s, _) => { SetClassification(ElementClassification.CurtainWall); }));
                }
                // With no checked rows, or none offering a listed classification, the category
                // menu is left out entirely.
                if (classificationMenu.Items.Count > 0) { yield return classificationMenu; }

                // Hosting options are gathered the same way; only Wall and None are given menu
                // entries.
                var availableHostings = GetAvailableHostings();
                var hostingMenu       = new ContextMenuItem(GlobalTranslation.Instance.Tx("Familientyp", 1000, 518), (s, _) => { });
                if (availableHostings.Contains(Autodesk.Revit.DB.FamilyHostingBehavior.Wall))
                {
                    hostingMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Wandbasiert", 1000, 377), (s, _) => { SetHosting(Autodesk.Revit.DB.FamilyHostingBehavior.Wall); }));
                }
                if (availableHostings.Contains(Autodesk.Revit.DB.FamilyHostingBehavior.None))
                {
                    hostingMenu.Items.Add(new ContextMenuItem(GlobalTranslation.Instance.Tx("Generisch", 1000, 378), (s, _) => { SetHosting(Autodesk.Revit.DB.FamilyHostingBehavior.None); }));
                }
                // An empty hosting menu is omitted, like the category menu.
                if (hostingMenu.Items.Count > 0) { yield return hostingMenu; }
            }
        }

        /// <summary>
        /// Collects each distinct classification offered by any checked row's category items; the
        /// result is empty when nothing is checked.
        /// </summary>
        private IReadOnlyList<ElementClassification> GetAvailableClassifications()
        {
            var availableClassifications = new HashSet<ElementClassification>();

            foreach (var selectedElement in Elements.Where(e => e.Checked))
            {
                availableClassifications.UnionWith(selectedElement.ElementCategory.Items.Select(item => item.Classification));
            }

            return availableClassifications.ToList();
        }

        /// <summary>
        /// Applies to every checked row that offers the classification; rows that do not offer it
        /// keep their current selection.
        /// </summary>
        private void SetClassification(ElementClassification classification)
        {
            foreach (var selectedElement in Elements.Where(e => e.Checked))
            {
                // FirstOrDefault takes the first matching item if a row lists the same
                // classification more than once.
                var match = selectedElement.ElementCategory.Items.FirstOrDefault(item => item.Classification == classification);
                if (match != null)
                {
                    selectedElement.ElementCategory.SelectedItem = match;
                }
            }
        }

        /// <summary>
        /// Collects each distinct hosting behavior offered by any checked row's hosting items; the
        /// result is empty when nothing is checked.
        /// </summary>
        private IReadOnlyList<Autodesk.Revit.DB.FamilyHostingBehavior> GetAvailableHostings()
        {
            var availableHostings = new HashSet<Autodesk.Revit.DB.FamilyHostingBehavior>();

            foreach (var selectedElement in Elements.Where(e => e.Checked))
            {
                availableHostings.UnionWith(selectedElement.ElementHosting.Items.Select(item => item.HostingBehavior));
            }

            return availableHostings.ToList();
        }

        /// <summary>
        /// Applies to every checked row that offers the hosting behavior; rows that do not offer it
        /// keep their current selection.
        /// </summary>
        private void SetHosting(Autodesk.Revit.DB.FamilyHostingBehavior hosting)
        {
            foreach (var selectedElement in Elements.Where(e => e.Checked))
            {
                var match = selectedElement.ElementHosting.Items.FirstOrDefault(item => item.HostingBehavior == hosting);
                if (match != null)
                {
                    selectedElement.ElementHosting.SelectedItem = match;
                }
            }
        }

        /// <summary>
        /// True while at least one row is checked, and false for an empty element list.
        /// </summary>
        protected override bool GetCanContinue()
        {
            return Elements.Any(element => element.Checked);
        }

        /// <summary>
        /// Dialog texts are looked up through the global translation with a German fallback string
        /// and two numeric keys.
        /// </summary>
        protected override string GetTextTitle()       => GlobalTranslation.Instance.Tx("Element importieren", 1000, 30);

        protected override string GetTextInformationTitle() => GlobalTranslation.Instance.Tx("Exportinformationen", 1000, 490);

        protected override string GetTextOk()          => GlobalTranslation.Instance.Tx("Importieren", 1000, 31);

        protected override string GetTextCancel()      => GlobalTranslation.Instance.Tx("Abbrechen", 1000, 21);

        protected override string GetTextDescription() => GlobalTranslation.Instance.Tx("Bitte selektieren Sie die gewünschten Elemente für den Import.", 1000, 84);
    }
}
