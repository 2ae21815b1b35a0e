/*
 * Fills one selection box with the sections of a suite that relate to a given section, and draws
 * the selected one. GetAllPossibleSections filters the suite's sections using two flags fixed at
 * construction, puts the matches into Sections and selects the first. Changes of selection and
 * resizes of the render control both go through UpdatePolylinesPossibleSection. That method
 * transforms the chosen section's blocks, turns them a quarter turn for a horizontal alignment,
 * and hands them to the Skia renderer. Setting DrawingWidth or DrawingHeight recenters and
 * repaints the current drawing.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Renderer;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.SectionViewer.Items;
using Telmelia.BIM.Shared.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;

namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels
{
	public sealed class PossibleSectionViewModel : NotifyingObject
	{
		/// <summary>
		/// _side1 picks which side of the given section supplies the relations (Side1 when true,
		/// Side2 when false); _side2 picks which flag of a found relation must be set
		/// (relation.Side1 when true, relation.Side2 when false).
		/// </summary>
		private readonly bool _side1;
		private readonly bool _side2;
		private readonly Alignment _alignment;

		public ComboItemSource<PossibleSectionItem> Sections { get; } = new ComboItemSource<PossibleSectionItem>();

		public SkiaRenderable Renderer { get; } = new SkiaRenderable(2f);

		public PossibleSectionViewModel(bool side1, bool side2, Alignment alignment)
		{
			_side1 = side1;
			_side2 = side2;
			_alignment = alignment;

			Sections.OnSelectedItemChanged += (sender, arguments) =>
			{
				UpdatePolylinesPossibleSection(arguments.ReplacingObject);
			};

			Renderer.Control.SizeChanged += (sender, arguments) =>
			{
				UpdatePolylinesPossibleSection(Sections.SelectedItem);
			};
		}

		public void GetAllPossibleSections(Section section, IDataAccessor dataAccessor, Suite suite)
		{
			if (section is null)
				throw new ArgumentNullException(nameof(section));
			if (dataAccessor is null)
				throw new ArgumentNullException(nameof(dataAccessor));
			if (suite is null)
				throw new ArgumentNullException(nameof(suite));

			List<PossibleSectionItem> possibleItems = new List<PossibleSectionItem>();

			foreach (Section currentSection in suite.Sections)
			{
				PossibleSectionItem possibleItem = new PossibleSectionItem(dataAccessor, currentSection);

				// Relates to current
				if (_side1)
				{
					// Example: with _side1 true and _side2 false, a suite section is kept only
					// when section.Side1.Relations has an entry for its id and that entry's Side2
					// flag is set.
					if (section.Side1.Relations.TryGetValue(currentSection.Id, out SectionRelation sectionRelation))
					{
						if (_side2)
						{
							if (sectionRelation.Side1)
								possibleItems.Add(possibleItem);
						}
						else
						{
							if (sectionRelation.Side2)
								possibleItems.Add(possibleItem);
						}
					}
				}
				else
				{
					if (section.Side2.Relations.TryGetValue(currentSection.Id, out SectionRelation sectionRelation))
					{
						if (_side2)
						{
							if (sectionRelation.Side1)
								possibleItems.Add(possibleItem);
						}
						else
						{
							if (sectionRelation.Side2)
								possibleItems.Add(possibleItem);
						}
					}
				}
			}

			Sections.Items.AddRange(possibleItems, true);

			// The first match is selected, or null when nothing matched, so the selection handler
			// from the constructor can redraw or clear the panel.
			if (Sections.Items.Count > 0)
				Sections.SelectedItem = possibleItems[0];
			else
				Sections.SelectedItem = null;
		}

		private void UpdatePolylinesPossibleSection(PossibleSectionItem? value)
		{
			if (value is null)
			{
				// With no selection, the panel is cleared by setting an empty element list.
				Renderer.SetRenderElements(new List<RenderElement>());

				return;
			}

			List<Block> transformedBlocks = BlockTransformer.GetBlocksTransformed(value.DataAccessor, value.Section.BlockRefs).Values.ToList();

			// If no bounds can be computed from the transformed blocks, the method returns here
			// and the previous drawing stays on screen.
			if (!transformedBlocks.TryCalculateBoundings(out Rectangle2 boundings))
				return;

			List<BlockElement> blockElementsForBothSides = new List<BlockElement>(transformedBlocks.SelectMany((block) => block.Elements));

			// For a horizontal alignment, every element is rotated by -π/2, a quarter turn, before
			// rendering; other alignments draw the blocks as transformed.
			Matrix3x2 rotateMatrix = Matrix3x2.CreateRotation(-(float)(Math.PI / 2.0f));

			if (_alignment == Alignment.Horizontal)
			{
				blockElementsForBothSides = blockElementsForBothSides.Select((polygonElement) => polygonElement.CloneTransformed(rotateMatrix)).ToList();
			}

			List<BlockRenderElement> renderElements = blockElementsForBothSides.Select((blockElement) => new BlockRenderElement(blockElement, DepthSpan.Zero, 1.0f, false)).ToList();

			Renderer.SetRenderElements(renderElements);

			Renderer.CenterDrawing();

			Renderer.Control.RenderCanvas();
		}

		private double _drawingWidth;

		/// <summary>
		/// Both size setters recenter the drawing and repaint after storing the value, so a binding
		/// update shows at once.
		/// </summary>
		public double DrawingWidth
		{
			get => _drawingWidth;
			set
			{
				_drawingWidth = value;

				Renderer.CenterDrawing();

				OnPropertyChanged(nameof(DrawingWidth));

				Renderer.Control.RenderCanvas();
			}
		}

		private double _drawingHeight;

		public double DrawingHeight
		{
			get => _drawingHeight;
			set
			{
				_drawingHeight = value;

				Renderer.CenterDrawing();

				OnPropertyChanged(nameof(DrawingHeight));

				Renderer.Control.RenderCanvas();
			}
		}
	}
}
