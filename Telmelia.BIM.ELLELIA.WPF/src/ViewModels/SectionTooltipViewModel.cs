/*
 * Shows a tooltip preview of the profile section nearest the mouse. BeforeShow mirrors the mouse X
 * for the inside view and picks the closest section location. It then loads that section's blocks
 * and transforms them for the profile direction, mirroring and perspective. The result goes to the
 * Skia renderable, and the text labels and optional debug rows are filled in. Render re-centers
 * and redraws, and it also runs whenever the render control resizes. Model must be set before
 * showing; a null model returns early and leaves the earlier contents in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.Shared.MVVM;
using static Telmelia.Framework.Translation.GlobalTranslation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed partial class SectionTooltipViewModel : CustomToolTipViewModel
{
    private SectionTooltipModel _model;

    public SectionTooltipModel Model
    {
        get => _model;
        set
        {
            if (_model == value)
                return;

            _model = value;
            OnPropertyChanged(nameof(Model));
        }
    }
    
    public SkiaRenderable Renderer { get; } = new SkiaRenderable(2f);
    public ObservableObject<string> SectionTitleWidth { get; } = new ObservableObject<string>(string.Empty);
    public ObservableObject<string> SectionWidth { get; } = new ObservableObject<string>(string.Empty);
    public ObservableObject<string> ProfileName { get; } = new ObservableObject<string>(string.Empty);
    public ObservableObject<bool> AdditionalInformationsVisibility { get; } = new ObservableObject<bool>();
    public ObservableCollectionRange<DataGridItem> AdditionalInformations { get; } = new ObservableCollectionRange<DataGridItem>();

    public SectionTooltipViewModel()
    {
        // Redrawing on resize re-centers the drawing for the new control size, so the section
        // stays fitted.
        Renderer.Control.SizeChanged += (_, _) => Render();
    }

    protected override void BeforeShow()
    {
        var model = Model;
        if (model == null)
            return;

        // The mouse point is brought into the same mirrored frame that the section locations are
        // measured in.
        var mouseLocation = ToLocal(model.Perspective, model.MouseLocationGlobal);
        // Candidates are ranked by the absolute distance from the point to each location's
        // start–end line. First throws InvalidOperationException when the profile has no section
        // locations.
        var sectionLocation = model.ProfileElement.SectionLocations
            .OrderBy(item => Math.Abs(LineUtils.DistanceFromPointToLine(mouseLocation, item.StartLocation.Absolute, item.EndLocation.Absolute)))
            .First();
        
        var blocks = BlockTransformer.GetBlocksTransformed(model.DataAccessor, sectionLocation.SectionInstance.Section.BlockRefs);
        // Each block is transformed and flattened into its elements, and each element is then
        // wrapped for rendering.
        var blockRenderElements = CreateBlockRenderElements(CreateBlockElements(model.ProfileElement.Direction, model.Perspective, blocks, sectionLocation.SectionInstance));
        Renderer.SetRenderElements(blockRenderElements);
        Render();
        SetLabels(blocks, model.ProfileElement, sectionLocation.SectionInstance);
    }

    private void Render()
    {
        // Centering has to run before RenderCanvas, otherwise the frame would be drawn with the
        // previous view fit.
        Renderer.CenterDrawing();
        Renderer.Control.RenderCanvas();
    }

    private static Vector2 ToLocal(SectionPerspective perspective, Vector2 location)
    {
        var result = location;
        
        // Only X is negated, and only for InsideView. For example, (120, 40) becomes (-120, 40);
        // any other perspective returns the point unchanged.
        result.X = location.X * (perspective == SectionPerspective.InsideView ? -1 : 1);

        return result;
    }

    
    private static List<BlockRenderElement> CreateBlockRenderElements(IReadOnlyList<BlockElement> blockElements)
    {
        return blockElements.Select(blockElement => new BlockRenderElement(blockElement, DepthSpan.Zero, 1, false)).ToList();
    }
    
    private static List<BlockElement> CreateBlockElements(Vector2 direction, SectionPerspective perspective,
                                                          IReadOnlyDictionary<BlockRef, Block> blocks,
                                                          SectionInstance sectionInstance)
    {
        // This gives the direction angle in degrees, folded into 0..180 by Abs. For example, (0,1)
        // gives 90, which is Horizontal. (1,0) gives 0, which is Vertical. (-1,-1) gives atan2 =
        // -135, abs 135, which is Horizontal.
        var angle = (float)Math.Abs(180 / Math.PI * Math.Atan2(direction.Y, direction.X));
        var alignment = angle is >= 45 and <= 135 ? Alignment.Horizontal : Alignment.Vertical;

        // System.Numerics multiplies row vectors, so in A * B the step A is applied before B.
        // Later *= steps therefore act after the earlier ones.
        var transformationMatrix = Matrix3x2.Identity;

        bool mirrored = sectionInstance.IsInstanceMirrored;
        switch (alignment)
        {
            case Alignment.Horizontal:
                // A horizontal profile is flipped on X only when the instance is mirrored;
                // otherwise the matrix stays identity.
                transformationMatrix *= mirrored ? Matrix3x2.CreateScale(-1, 1) : Matrix3x2.CreateScale(1);
                break;
            case Alignment.Vertical:
                // A vertical profile is first rotated by 90°, then flipped on Y unless mirrored. A
                // mirrored vertical instance keeps only the rotation.
                transformationMatrix *= Matrix3x2.CreateRotation(MathF.PI / 2F);
                if (!mirrored)
                {
                    transformationMatrix *= Matrix3x2.CreateScale(1, -1);
                }
                
                break;
            default:
                // This case cannot be reached, because alignment is set to one of the two handled
                // values just above.
                throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
        }

        if (perspective == SectionPerspective.InsideView)
        {
            // The inside view adds a final flip: both axes for Horizontal, X only for Vertical.
            transformationMatrix *= alignment == Alignment.Horizontal ? Matrix3x2.CreateScale(-1, -1) : Matrix3x2.CreateScale(-1, 1);
        }
        
        // Every block gets the same matrix. The element order follows the dictionary's value
        // order.
        return blocks.Values.Select(block => block.CloneTransformed(transformationMatrix)).SelectMany(block => block.Elements).ToList();
    }

    private static string CreateProfileDescription(IReadOnlyDictionary<BlockRef, Block> blocks, int blockId)
    {
        // First throws if no block carries this id.
        var block = blocks.Values.First(block => block.Id == blockId);
        
        var name = block.Name.Trim();
        var description = block.Description.Trim();

        // The two leading spaces indent each profile under the title line. For example, name " P50
        // " and description "Frame" give "  P50 (Frame)".
        return $"  {name} ({description})";
    }
    
    private void SetLabels(IReadOnlyDictionary<BlockRef, Block> blocks, ProfileElement profileElement, SectionInstance sectionInstance)
    {
        SectionTitleWidth.Value = Instance.Tx("Ansichtsbreite:");
        // F0 rounds to whole millimetres, so 1234.6 shows as "1235 mm".
        SectionWidth.Value = sectionInstance.Section.GetTotalWidth().ToString("F0") + " mm";

        var title = Instance.Tx("Profile:");
        var values = new List<string>() { title };
        
        // Ids of zero or below mean no profile and are skipped; with none set, only the title line
        // remains.
        if (sectionInstance.Section.Profile > 0)
            values.Add(CreateProfileDescription(blocks, sectionInstance.Section.Profile));
        
        if (sectionInstance.Side1.Profile > 0)
            values.Add(CreateProfileDescription(blocks, sectionInstance.Side1.Profile));
        
        if (sectionInstance.Side2.Profile > 0)
            values.Add(CreateProfileDescription(blocks, sectionInstance.Side2.Profile));
        
        ProfileName.Value = string.Join(Environment.NewLine, values);

        var additionalInformation = new List<DataGridItem>();
        // Debug rows come in three groups, profile, instance and section, with an empty row
        // between groups.
        if (Model.ShowDebugInformation)
        {
            additionalInformation.AddRange(CreateDataGridItems(profileElement));
            additionalInformation.Add(DataGridItem.Empty);

            additionalInformation.AddRange(CreateDataGridItems(sectionInstance));
            additionalInformation.Add(DataGridItem.Empty);

            additionalInformation.AddRange(CreateDataGridItems(sectionInstance.Section));
        }

        AdditionalInformations.AddRange(additionalInformation);
        // The details area is visible only while the collection holds at least one row.
        AdditionalInformationsVisibility.Value = AdditionalInformations.Count > 0;
    }

    /// <summary>
    /// The "(P)" prefix marks profile rows. The "B" format writes the GUID in braces, and the enum
    /// is shown as its numeric value.
    /// </summary>
    private static DataGridItem[] CreateDataGridItems(ProfileElement profileElement)
    {
        return new[]
        {
            new DataGridItem("(P) UniqueIdentifier", profileElement.UniqueIdentifier.ToString("B")),
            new DataGridItem("(P) ProfileUsageType", ((int)profileElement.ProfileUsageType).ToString()),
            new DataGridItem("(P) StartLocation", profileElement.StartConnection.Location.Absolute.ToString("0.00")),
            new DataGridItem("(P) EndLocation", profileElement.EndConnection.Location.Absolute.ToString("0.00")),
        };
    }

    /// <summary>
    /// The "(S)" prefix marks rows taken from the section definition.
    /// </summary>
    private static DataGridItem[] CreateDataGridItems(Section section)
    {
        return new[]
        {
            new DataGridItem("(S) Id", section.Id.ToString()),
            new DataGridItem("(S) Profile", section.Profile.ToString()),
            new DataGridItem("(S) Favorite", ((int)section.Favorite).ToString()),
            new DataGridItem("(S) Mirrored", section.Mirrored.ToString()),
        };
    }

    /// <summary>
    /// The "(I)" prefix marks rows from the placed section instance.
    /// </summary>
    private static DataGridItem[] CreateDataGridItems(SectionInstance sectionInstance)
    {
        return new[]
        {
            new DataGridItem("(I) IsInstanceMirrored", sectionInstance.IsInstanceMirrored.ToString()),
            new DataGridItem("(I) IsMirroredCombined", sectionInstance.IsMirroredCombined.ToString()),
        };
    }
}
