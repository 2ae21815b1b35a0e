/*
 * Drives a ribbon button that splits a construction at a selected filling's surface. The button is
 * enabled only for exactly one affected surface with more than four edges, in a suite without
 * lift-and-slide content. A click hands a split command and a translated description to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class SplitInsertionRibbonController : RibbonController<RibbonButtonViewModel>
{
	#region Constructors

	public SplitInsertionRibbonController(RibbonControllerContent content, RibbonButtonViewModel control)
		: base(content, control)
	{
	}
	
	#endregion
	
	#region Protected

	protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
	{
	}

	protected override void OnUpdateControlContent()
	{
		var surfaces = GetSurfaces();
		var containsLiftAndSlide = Content.Construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide;

		// For example, one selected surface with 5 edges and no lift-and-slide enables the button,
		// while a four-edged surface or two surfaces disable it.
		Control.IsEnabled.Value = surfaces.Count == 1 && surfaces[0].Edges.Count > 4 && !containsLiftAndSlide;
	}

	protected override void OnRegisterControlEvents()
	{
		Control.Clicked.OnExecute += OnExecuteClicked;
	}

	protected override void OnUnregisterControlEvents()
	{
		Control.Clicked.OnExecute -= OnExecuteClicked;
	}

	#endregion

	#region Private

	private void OnExecuteClicked(object sender, EventArgs e)
	{
		var surfaces = GetSurfaces();
		// The click handler re-checks only the surface count; edge count and lift-and-slide are
		// gated solely through the enabled state.
		if (surfaces.Count != 1)
		{
			return;
		}

		var splitConstructionCommand = new SplitConstructionCommand(Content.Construction, surfaces[0]);
		var changeDescription = new TranslatedText(() => GlobalTranslation.Instance.Tx("Einsatz aufgeteilt", 900, 185));
		CallOnEvaluateConstruction(splitConstructionCommand, changeDescription);
	}

	private List<Surface> GetSurfaces()
	{
		// The selection is narrowed to filling elements, then mapped to the surfaces they affect.
		return Content.StatusHandler.Get(Telmelia.BIM.ELLELIA.ElevationModel.Status.StatusType.Selected)
			.OfType<FillingElement>()
			.GetAffectedData<Surface>()
			.ToList();
	}
	
	#endregion
}
