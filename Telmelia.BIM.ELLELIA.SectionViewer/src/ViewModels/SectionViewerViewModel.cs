/*
 * Drives a section viewer. Rebuild fills a tree of database and suite nodes from a container
 * group. Suite nodes get their profile and section children only when OnLoadSuiteContent runs.
 * Selecting a section node fills the text properties, both side view models, both overview view
 * models and a block list. That list holds one "Complete" entry plus one entry per block
 * reference. UpdatePolylines turns the selected entry, the debug toggles and the overview mode
 * into render elements for the Skia renderer. It reads TreeViewItemSelected and
 * SectionBlockSelected, so both must be set before it draws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.SectionViewer.Controller;
using Telmelia.BIM.ELLELIA.SectionViewer.Items;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.MVVM;
using Polygon = Telmelia.BIM.ELLELIA.Database.Model.BlockElements.Polygon;
using Section = Telmelia.BIM.ELLELIA.Database.Model.Section;

namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels
{
    /// <summary>
    /// Holds every displayed value as an observable string so the view binds text directly.
    /// Booleans and enums are stored as their ToString output, and numeric section values are
    /// formatted with the invariant culture.
    /// </summary>
    public sealed class SectionViewerViewModel : NotifyingObject
    {
        public ObservableCollectionRange<TreeViewItem> TreeViewItems { get; } = new ObservableCollectionRange<TreeViewItem>();
        public ObservableObject<TreeViewItem> TreeViewItemSelected { get; } = new ObservableObject<TreeViewItem>();
        public ObservableObject<string> SystemId { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> SystemName { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Series { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> IsCurtainWall { get; } = new ObservableObject<string>(string.Empty);
        /// <summary>
        /// Holds the suite picture stream. SetSelectedItem disposes the previous stream before
        /// storing a new one, so nothing may keep reading an earlier stream after another section
        /// is selected.
        /// </summary>
        public ObservableObject<MemoryStream> Picture { get; } = new ObservableObject<MemoryStream>(null);

        // Selected Section Fields
        public ObservableObject<string> SectionId { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> ProfileIdMain { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Orientation { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Mirrored { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> NotToMirror { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Symmetrical { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> DoubleCasement { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> BottomProfile { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Favorite { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> UValue { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> ProfileNameMain { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> ProfileDescriptionMain { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> PsiValue { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> MaxZ { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> MinZ { get; } = new ObservableObject<string>(string.Empty);

        // Selected Section View Models
        public SectionSidesViewModel Side1 { get; } = new SectionSidesViewModel();
        public SectionSidesViewModel Side2 { get; } = new SectionSidesViewModel();
        /// <summary>
        /// Render target shared by all drawing code. UpdatePolylines replaces its whole element
        /// list, and each redraw aligns the drawing left and then renders the canvas.
        /// </summary>
        public SkiaRenderable Renderer { get; } = new SkiaRenderable(2f);
        
        public ObservableCollectionRange<BlockViewerItem> SectionBlocks { get; } = new ObservableCollectionRange<BlockViewerItem>();
        /// <summary>
        /// Entry whose elements are drawn; null clears the drawing. An entry with a null BlockId is
        /// the Complete entry built by UpdateSectionBlocks.
        /// </summary>
        public ObservableObject<BlockViewerItem?> SectionBlockSelected { get; }

        /// <summary>
        /// Null means the section's normal block references are shown. Any other value picks the
        /// matching list from BlockRefsSimplified (see GetBlockRefs).
        /// </summary>
        public ObservableObject<LogiKalSimplificationLevel?> Simplification { get; }
        /// <summary>
        /// Besides choosing the overview, HorizontalView rotates the whole drawing in
        /// UpdatePolylines. SetSelectedItem switches between the horizontal and vertical views to
        /// match the selected section's alignment.
        /// </summary>
        public ObservableObject<SectionOverviewMode> SectionOverviewMode { get; }
        public ObservableObject<SectionOverviewViewModel> SectionOverviewHorizontal { get; }
        public ObservableObject<SectionOverviewViewModel> SectionOverviewVertical { get; }
        public ObservableObject<bool> TopMost { get; } = new ObservableObject<bool>(false);
        public ObservableObject<bool> IsDebugGlassChecked { get; }
        public ObservableObject<bool> IsDebugGlassSide1Checked { get; }
        public ObservableObject<bool> IsDebugGlassSide2Checked { get; }
        public ObservableObject<bool> IsDebugBoundingBoxCompleteChecked { get; }
        public ObservableObject<bool> IsDebugBoundingBoxSeparatedChecked { get; }
        public ObservableObject<bool> IsZeroLineChecked { get; }
        public ObservableObject<bool> IsProfileChecked { get; }
        public ObservableObject<bool> IsProfileAreaChecked { get; }
        
        public RelayCommand LoadAllSuites { get; } = new RelayCommand();
        public RelayCommand ExpandAll { get; } = new RelayCommand();
        public RelayCommand CollapseAll { get; } = new RelayCommand();

        /// <summary>
        /// Both overview view models are created up front because SetSelectedItem calls
        /// UpdateSections on their values without a null check.
        /// </summary>
        public SectionViewerViewModel()
        {
            SectionOverviewVertical = new ObservableObject<SectionOverviewViewModel>(new SectionOverviewViewModel(Alignment.Vertical));
            SectionOverviewHorizontal = new ObservableObject<SectionOverviewViewModel>(new SectionOverviewViewModel(Alignment.Horizontal));
            // A new simplification level rebuilds the block list for the selected tree item. When
            // that item is not a section node, the cast yields null and UpdateSectionBlocks
            // returns without touching the list.
            Simplification = new ObservableObject<LogiKalSimplificationLevel?>(null, (sender, e) =>
            {
                UpdateSectionBlocks(TreeViewItemSelected.Value as DrawingSectionViewerItem);
            });
            SectionOverviewMode = new ObservableObject<SectionOverviewMode>(ViewModels.SectionOverviewMode.DetailsView, (sender, e) =>
            {
                UpdatePolylines();
            });
            // These display toggles only redraw and never rebuild the block list. Both glass sides
            // start checked, so turning on the glass toggle alone marks the glass points of both
            // sides.
            IsDebugGlassChecked = new ObservableObject<bool>(false, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsDebugGlassSide1Checked = new ObservableObject<bool>(true, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsDebugGlassSide2Checked = new ObservableObject<bool>(true, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsDebugBoundingBoxCompleteChecked = new ObservableObject<bool>(false, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsDebugBoundingBoxSeparatedChecked = new ObservableObject<bool>(false, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsZeroLineChecked = new ObservableObject<bool>(false, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsProfileChecked = new ObservableObject<bool>(true, (sender, argument) =>
            {
                UpdatePolylines();
            });
            IsProfileAreaChecked = new ObservableObject<bool>(false, (sender, argument) =>
            {
                UpdatePolylines();
            });
            // Choosing another block entry redraws using only that entry's elements.
            SectionBlockSelected = new ObservableObject<BlockViewerItem?>(null, (sender, argument) =>
            {
                UpdatePolylines();
            });

            LoadAllSuites.OnExecute += LoadAllSuitesOnOnExecute;
            ExpandAll.OnExecute += ExpandAllOnOnExecute;
            CollapseAll.OnExecute += CollapseAllOnOnExecute;

            // Re-aligning on every resize keeps the drawing anchored to the left edge of the new
            // control size.
            Renderer.Control.SizeChanged += (sender, argument) =>
            {
                Renderer.AlignDrawingLeft();
                Renderer.Control.RenderCanvas();
            };
        }

        /// <summary>
        /// Walks each root recursively and asks every suite node to load its content. In Rebuild,
        /// suite nodes were wired to OnLoadSuiteContent, which builds the profile and section
        /// children.
        /// </summary>
        private void LoadAllSuitesOnOnExecute(object sender, EventArgs e)
        {
            foreach (var treeViewItem in TreeViewItems)
            {
                foreach (var treeViewItemRecursion in TreeViewItemController.GetItemsRecursive<SuiteSectionViewerItem>(treeViewItem))
                    treeViewItemRecursion.LoadSuiteContent();
            }
        }

        private void ExpandAllOnOnExecute(object sender, EventArgs e)
        {
            TreeViewItemController.ExpandTreeViewItems(TreeViewItems, true);
        }

        private void CollapseAllOnOnExecute(object sender, EventArgs e)
        {
            TreeViewItemController.ExpandTreeViewItems(TreeViewItems, false);
        }

        /// <summary>
        /// Throws on a null group. It creates one database node per container and one suite node
        /// per suite definition, without reading any sections. Every node routes its Selected event
        /// to SetSelectedItem. All roots are added in one call and then expanded.
        /// </summary>
        public void Rebuild(DataAccessorContainerGroup dataAccessorContainerGroup)
        {
            if (dataAccessorContainerGroup == null)
                throw new ArgumentNullException(nameof(dataAccessorContainerGroup));

            var databaseTreeViewItems = new List<DatabaseSectionViewerItem>();
            foreach (var dataAccessorContainer in dataAccessorContainerGroup.DataAccessorContainers.Values)
            {
                var databaseTreeViewItem = new DatabaseSectionViewerItem(dataAccessorContainer);
                databaseTreeViewItem.Selected += SetSelectedItem;
                
                var suiteDefinitions = dataAccessorContainer.DataAccessor.GetSuiteDefinitions();
                foreach (var suiteDefinition in suiteDefinitions)
                {
                    var suiteTreeViewItem = new SuiteSectionViewerItem(suiteDefinition, dataAccessorContainer.DataAccessor);
                    suiteTreeViewItem.Selected += SetSelectedItem;
                    suiteTreeViewItem.OnLoadSuiteContent += OnLoadSuiteContent;
                    databaseTreeViewItem.Items.Add(suiteTreeViewItem);
                }
                databaseTreeViewItems.Add(databaseTreeViewItem);
            }

            TreeViewItems.AddRange(databaseTreeViewItems, true);
            TreeViewItemController.ExpandTreeViewItems(TreeViewItems, true);
        }

        /// <summary>
        /// A database node is bolded when its container id equals the given id. A suite node is
        /// bolded only when its own database matched too and selectedSuiteId is non-null and equals
        /// its definition id. For example, Select(id, 7) bolds that database and its suite 7, while
        /// Select(id, null) bolds the database and no suite.
        /// </summary>
        public void Select(Guid? selectedDataAccessorContainerId = null, int? selectedSuiteId = null)
        {
            foreach (var treeViewItem in TreeViewItems)
            {
                foreach (var treeViewItemRecursion in TreeViewItemController.GetItemsRecursive<DatabaseSectionViewerItem>(treeViewItem))
                {
                    var isSelected = treeViewItemRecursion.DataAccessorContainer.UniqueIdentifier == selectedDataAccessorContainerId;
                    treeViewItemRecursion.FontWeight = isSelected ? FontWeights.Bold : FontWeights.Normal;
                    foreach (var suiteTreeViewItem in TreeViewItemController.GetItemsRecursive<SuiteSectionViewerItem>(treeViewItemRecursion))
                    {
                        var isSuiteSelected = suiteTreeViewItem.SuiteDefinition.Id == selectedSuiteId && selectedSuiteId != null;
                        suiteTreeViewItem.FontWeight = isSelected && isSuiteSelected ? FontWeights.Bold : FontWeights.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the full suite and groups its sections by their Profile value. Groups become
        /// profile nodes in ascending key order. Only positive keys are looked up as blocks; any
        /// other key gets a profile node without a block. For example, sections with profiles 12, 0
        /// and 12 give a node for 0 with one section, then a node for 12 with two.
        /// </summary>
        private void OnLoadSuiteContent(SuiteSectionViewerItem suiteSectionViewerItem)
        {
            var suite = suiteSectionViewerItem.DataAccessor.GetSuiteBy(suiteSectionViewerItem.SuiteDefinition);

            var orderedSections = new Dictionary<int, IList<Section>>();
            foreach (var section in suite.Sections)
            {
                if (!orderedSections.ContainsKey(section.Profile))
                    orderedSections[section.Profile] = new List<Section>();
                orderedSections[section.Profile].Add(section);
            }

            var createdTreeViewItems = new List<TreeViewItem>();
            foreach (var keyValuePair in orderedSections.OrderBy(item => item.Key))
            {
                ProfileSectionViewerItem profileSectionViewerItem;
                if (keyValuePair.Key > 0)
                    profileSectionViewerItem = new ProfileSectionViewerItem(suiteSectionViewerItem.DataAccessor.GetBlockBy(keyValuePair.Key));
                else
                    profileSectionViewerItem = new ProfileSectionViewerItem();
                profileSectionViewerItem.Selected += SetSelectedItem;
                foreach (var section in keyValuePair.Value)
                {
                    var drawingSectionViewerItem = new DrawingSectionViewerItem(section, suite, suiteSectionViewerItem.DataAccessor);
                    drawingSectionViewerItem.Selected += SetSelectedItem;
                    profileSectionViewerItem.Items.Add(drawingSectionViewerItem);
                }
                suiteSectionViewerItem.Items.Add(profileSectionViewerItem);
                createdTreeViewItems.Add(profileSectionViewerItem);
            }

            // Collapses only the newly created profile nodes, then expands the suite so its
            // profile list is visible while the section lists stay closed.
            TreeViewItemController.ExpandTreeViewItems(createdTreeViewItems, false);
            suiteSectionViewerItem.IsExpanded = true;
        }

        private void SetSelectedItem(object sender, RoutedEventArgs routedEventArgs)
        {
            // TreeViewItem.Selected bubbles through parent items, and the parents are wired to
            // this same handler. Marking it handled stops an ancestor from running it again and
            // overwriting the selection with itself.
            routedEventArgs.Handled = true;

            TreeViewItemSelected.Value = sender as TreeViewItem;

            // Clears the drawing first, so a database, suite or profile node shows an empty
            // canvas.
            Renderer.SetRenderElements(Array.Empty<RenderElement>());

            if (sender is not DrawingSectionViewerItem drawingSectionViewerItem)
                return;

            var section = drawingSectionViewerItem.Section;
            var suite = drawingSectionViewerItem.Suite;
            var dataAccessor = drawingSectionViewerItem.DataAccessor;

            SectionId.Value = section.Id.ToString();
            SectionOverviewHorizontal.Value.UpdateSections(section, dataAccessor, suite);
            SectionOverviewVertical.Value.UpdateSections(section, dataAccessor, suite);

            // Keeps a directional overview consistent with the section: a horizontal section moves
            // VerticalView to HorizontalView, and a vertical one does the reverse. DetailsView is
            // never changed here.
            if (SectionOverviewMode.Value == ViewModels.SectionOverviewMode.VerticalView && section.Alignment == Alignment.Horizontal)
                SectionOverviewMode.Value = ViewModels.SectionOverviewMode.HorizontalView;
            if (SectionOverviewMode.Value == ViewModels.SectionOverviewMode.HorizontalView && section.Alignment == Alignment.Vertical)
                SectionOverviewMode.Value = ViewModels.SectionOverviewMode.VerticalView;


            // The block list must be rebuilt before redrawing, because UpdatePolylines draws
            // whatever SectionBlockSelected holds, and UpdateSectionBlocks sets it to the new
            // Complete entry.
            UpdateSectionBlocks(drawingSectionViewerItem);
            UpdatePolylines();

            SystemId.Value = drawingSectionViewerItem.Suite.Id.ToString();
            SystemName.Value = drawingSectionViewerItem.Suite.SuiteDefinition.Name;
            Series.Value = drawingSectionViewerItem.Suite.SuiteDefinition.Series.Original;
            IsCurtainWall.Value = drawingSectionViewerItem.Suite.SuiteDefinition.IsCurtainWall.ToString();

            // The old stream is disposed before it is replaced.
            Picture.Value?.Dispose();
            Picture.Value = drawingSectionViewerItem.Suite.SuiteDefinition.CreatePictureStream();

            ProfileIdMain.Value = section.Profile.ToString();
            Orientation.Value = section.Alignment.ToString();
            Mirrored.Value = section.Mirrored.ToString();
            NotToMirror.Value = section.NotToMirror.ToString();
            Symmetrical.Value = section.Symmetrical.ToString();
            DoubleCasement.Value = section.DoubleCasement.ToString();
            BottomProfile.Value = section.BottomProfile.ToString();
            Favorite.Value = section.Favorite.ToString();
            UValue.Value = section.UValue.ToString(CultureInfo.InvariantCulture);
            PsiValue.Value = section.PsiValue.ToString(CultureInfo.InvariantCulture);
            MaxZ.Value = section.MaxZ.ToString(CultureInfo.InvariantCulture);
            MinZ.Value = section.MinZ.ToString(CultureInfo.InvariantCulture);

            // Only positive profile ids are looked up. A zero or negative id, or a lookup that
            // yields null, shows "Block not found" for both name and description.
            Block? profileMain = null;
            if (section.Profile > 0)
                profileMain = dataAccessor.GetBlockBy(section.Profile);
            ProfileNameMain.Value = profileMain?.Name ?? "Block not found";
            ProfileDescriptionMain.Value = profileMain?.Description ?? "Block not found";

            Side1.ApplyValues(dataAccessor, suite, section.Side1);
            Side2.ApplyValues(dataAccessor, suite, section.Side2);
        }

        #region Update Drawing

        
        /// <param name="simplificationLevel">If null it returns the normal blockRef otherwise it returns the simplified version of the blockRef (depends on the given simplification level).</param>
        private static IReadOnlyList<BlockRef> GetBlockRefs(Section section, LogiKalSimplificationLevel? simplificationLevel)
        {
            // A level missing from BlockRefsSimplified yields an empty list. The block list then
            // holds only a Complete entry labelled "Complete (0 BlockRefs)" and nothing is drawn.
            if (!simplificationLevel.HasValue)
                return section.BlockRefs;

            return section.BlockRefsSimplified.TryGetValue(simplificationLevel.Value, out var simplification) ? simplification : new List<BlockRef>();
        }

        /// <summary>
        /// Returns early on null and leaves the current list in place. Otherwise it transforms all
        /// references once, and the result is keyed by BlockRef. The Complete entry gets every
        /// transformed element and null ids. Each reference then gets its own entry, sorted by
        /// BlockId; OrderBy is stable, so references sharing a BlockId keep their stored order.
        /// </summary>
        private void UpdateSectionBlocks(DrawingSectionViewerItem? drawingSectionViewerItem)
        {
            if (drawingSectionViewerItem is null)
                return;

            var blockRefs = GetBlockRefs(drawingSectionViewerItem.Section, Simplification.Value);

            var blocksTransformed = BlockTransformer.GetBlocksTransformed(drawingSectionViewerItem.DataAccessor, blockRefs);
            var blockElements = blocksTransformed.Values.SelectMany(blockTransformed => blockTransformed.Elements).ToList();

            var complete = new BlockViewerItem(null, string.Empty, null, string.Empty, $"Section {drawingSectionViewerItem.Section.Id}", $"Complete ({blockRefs.Count} BlockRefs)", string.Empty, string.Empty, blockElements);
            var blockViewerItems = new List<BlockViewerItem> { complete };


            foreach (var blockRef in blockRefs.OrderBy(blockRef => blockRef.BlockId))
            {
                var block = blocksTransformed[blockRef];
                // Shows the usage type's enum name when the value is defined, otherwise its raw
                // integer. For example, a stored value outside the enum appears as its number.
                var profileUsageType = ((int) blockRef.ProfileUsageType).ToString();
                if (Enum.IsDefined(typeof(ProfileUsageType), blockRef.ProfileUsageType))
                    profileUsageType = Enum.GetName(typeof(ProfileUsageType), blockRef.ProfileUsageType);
                var blockViewerItem = new BlockViewerItem(block.Id, block.Id.ToString(), blockRef.Id, blockRef.Id.ToString(), block.Name, block.Description, profileUsageType, blockRef.Side.ToString(), block.Elements);
                blockViewerItems.Add(blockViewerItem);
            }

            SectionBlocks.AddRange(blockViewerItems, true);
            // Selecting Complete after every rebuild means a new section or simplification level
            // first shows the whole section.
            SectionBlockSelected.Value = complete;
        }
        
        /// <summary>
        /// Draws the selected entry's elements at DepthSpan.Zero and debug overlays at
        /// DepthSpan.DebugDepthSpan. Bounding boxes need a section node to be selected. The profile
        /// area and zero line appear only for the Complete entry. Glass marks depend only on the
        /// glass toggles. Everything is transformed with the same matrix before rendering.
        /// </summary>
        private void UpdatePolylines()
        {
            var blockViewerItem = SectionBlockSelected?.Value;
            if (blockViewerItem is null)
            {
                Renderer.SetRenderElements(Array.Empty<RenderElement>());
                return;
            }

            var debugPolylines = new List<BlockElement>();
            if (TreeViewItemSelected?.Value is DrawingSectionViewerItem drawingSectionViewerItem)
            {
                if (IsDebugBoundingBoxCompleteChecked.Value)
                    debugPolylines.AddRange(CreateBoundingBoxPolylinesComplete(blockViewerItem.Elements));
                if (IsDebugBoundingBoxSeparatedChecked.Value)
                    debugPolylines.AddRange(CreateBoundingBoxPolylinesSeparated(blockViewerItem.Elements));
                // This pattern is true when no entry is selected or the entry's BlockId is null,
                // which in practice means the Complete entry.
                if (SectionBlockSelected.Value is not {BlockId: not null})
                {
                    if (IsProfileAreaChecked.Value)
                        debugPolylines.AddRange(CreateProfileAreaPolypoints(drawingSectionViewerItem.Section));
                    if (IsZeroLineChecked.Value)
                        debugPolylines.AddRange(CreateZeroLinePolypoints(blockViewerItem.Elements));
                }
            }
            
            if(IsDebugGlassChecked.Value)
                debugPolylines.AddRange(CreateGlassPointsPolylines(blockViewerItem.Elements, IsDebugGlassSide1Checked.Value, IsDebugGlassSide2Checked.Value));

            // Vector2.Transform with a −π/2 rotation maps (x, y) to (y, −x). For example, (10, 0)
            // becomes (0, −10) and (0, 10) becomes (10, 0), turning the vertical drawing a quarter
            // turn about the origin.
            var transformationMatrix = SectionOverviewMode.Value == ViewModels.SectionOverviewMode.HorizontalView
                ? Matrix3x2.CreateRotation(-(float)System.Math.PI * 0.5f)
                : Matrix3x2.Identity;
            // Elements are cloned with the transform, so the stored block elements are not changed
            // by switching the overview mode.
            var polygonElements = blockViewerItem.Elements.Select(polygonElement => polygonElement.CloneTransformed(transformationMatrix)).Select(blockElement => new BlockRenderElement(blockElement, DepthSpan.Zero, 1f, false)).ToList();
            var debugPolylinesTransformed = debugPolylines.Select(polygonElement => polygonElement.CloneTransformed(transformationMatrix)).Select(blockElement => new BlockRenderElement(blockElement, DepthSpan.DebugDepthSpan, 1f, false)).ToList();
            var renderElements = Enumerable.Empty<BlockRenderElement>().Concat(polygonElements).Concat(debugPolylinesTransformed).ToList();
            Renderer.SetRenderElements(renderElements);
            Renderer.AlignDrawingLeft();
            Renderer.Control.RenderCanvas();

        }

        /// <summary>
        /// Yields a single orange rectangle spanning the combined bounds of all given elements.
        /// </summary>
        private static IEnumerable<Polygon> CreateBoundingBoxPolylinesComplete(IReadOnlyList<BlockElement> elements)
        {
            var boundings = BoundingBoxExtensions.CalculateBoundings(elements);
            yield return SectionGeometryUtilities.CreateRectanglePolygon(Color.Orange, boundings.P0, boundings.P1);
        }

        /// <summary>
        /// Yields one orange rectangle per element. Elements for which TryGetExtremeValues fails
        /// are skipped.
        /// </summary>
        private static IEnumerable<Polygon> CreateBoundingBoxPolylinesSeparated(IReadOnlyList<BlockElement> elements)
        {
            foreach (var blockElement in elements)
            {
                if (!blockElement.TryGetExtremeValues(out var min, out var max))
                    continue;

                yield return SectionGeometryUtilities.CreateRectanglePolygon(Color.Orange, min, max);
            }
        }
        /// <summary>
        /// Marks each GlassPoint with a purple X whose arms reach 10 units each way. For example, a
        /// point at (100, 50) gives lines (90, 40)–(110, 60) and (90, 60)–(110, 40). A point is
        /// drawn only when its side is 1 with side1 set, or 2 with side2 set; any other side value
        /// is never drawn.
        /// </summary>
        private static IEnumerable<BlockElement> CreateGlassPointsPolylines(IReadOnlyList<BlockElement> elements, bool side1, bool side2)
        {
            foreach (var blockElement in elements)
            {
                if (blockElement is not GlassPoint glassPoint)
                    continue;
                if (!((glassPoint.GlassPointSide == 1 && side1) || (glassPoint.GlassPointSide == 2 && side2)))
                    continue;
                var posX = glassPoint.Point.X;
                var posY = glassPoint.Point.Y;
                    
                yield return new PolygonLine(new Vector2(posX - 10, posY - 10), new Vector2(posX + 10, posY + 10), Color.Purple);
                yield return new PolygonLine(new Vector2(posX - 10, posY + 10), new Vector2(posX + 10, posY - 10), Color.Purple);
            }
        }
        /// <summary>
        /// Draws gray axes through the origin that reach 15 units past the bounds and always cover
        /// at least −15 to 15. For example, Y bounds from 20 to 80 give a vertical line from
        /// min(−15, 5) = −15 to max(15, 95) = 95. Nothing is drawn when the bounds cannot be
        /// computed.
        /// </summary>
        private static IEnumerable<BlockElement> CreateZeroLinePolypoints(IReadOnlyList<BlockElement> elements)
        {
            if (!BoundingBoxExtensions.TryCalculateBoundings(elements, out var boundings))
                yield break;
                
            yield return new PolygonLine(new Vector2(0, System.Math.Min(-15.0f, boundings.P0.Y - 15.0f)), new Vector2(0, System.Math.Max(15.0f, boundings.P1.Y + 15.0f)), Color.Gray);
            yield return new PolygonLine(new Vector2(System.Math.Min(-15.0f, boundings.P0.X - 15.0f), 0), new Vector2(System.Math.Max(15.0f, boundings.P1.X + 15.0f), 0), Color.Gray);

        }
        /// <summary>
        /// Loops over section sides 0, 1 and 2 and over every distinct usage type. It yields one
        /// rectangle per generated contour, colored by usage type. The filling check does not
        /// depend on the loop variables, so a section whose two sides both have no filling yields
        /// nothing.
        /// </summary>
        private static IEnumerable<Polygon> CreateProfileAreaPolypoints(Section section)
        {
            for (var sectionSide = 0; sectionSide < 3; sectionSide++)
            {
                foreach (var profileUsageType in EnumIterator.IterateAll<ProfileUsageType>().Distinct()) // the enum carries other names for the same usages
                {
                    if (section.Side1.Filling is null && section.Side2.Filling is null)
                        continue;

                    var sectionContours = SectionContourGenerator.GenerateContours(section, profileUsageType, sectionSide);
                    foreach (var sectionContour in sectionContours.Values)
                    {
                        var color = SectionGeometryUtilities.ProfileUsageTypeToColor(profileUsageType);
                        yield return sectionContour.CreateRectanglePolygon(color);
                    }
                }
            }
        }
        #endregion
    }
}
