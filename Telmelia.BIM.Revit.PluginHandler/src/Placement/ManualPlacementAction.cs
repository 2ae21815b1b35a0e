/*
 * Two placement actions let the user place or retype elements interactively in Revit and report
 * the result to the PlacementAction base. Each one sets a FamilySymbolChangeScope reference on the
 * document before prompting and then runs the Revit prompt. It treats cancellation and
 * invalid-operation exceptions as a normal end. It then turns what the scope reports into
 * PlacementUpdate entries. ManualPlacementAction reports the elements the scope sees as added, and
 * MatchPlacementAction reports those it sees as changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Scopes;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.Placement
{
	public sealed class ManualPlacementAction : PlacementAction
	{
		private readonly UIDocument   _uiDocument;
		private readonly FamilySymbol _familySymbol;

		/// <summary>
		/// The null-conditional keeps the base call from dereferencing a null uiDocument. The
		/// ArgumentNullException for uiDocument is thrown in the body, after the base constructor
		/// has run.
		/// </summary>
		public ManualPlacementAction([NotNull] UIDocument uiDocument, [NotNull] FamilySymbol familySymbol,
		                             bool pinElements, bool transferParameters,
		                             WorkUnitMessenger workUnitMessenger) :
			base(uiDocument?.Document, pinElements, transferParameters, true, false, workUnitMessenger)
		{
			_uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
			_familySymbol = familySymbol ?? throw new ArgumentNullException(nameof(familySymbol));
		}

		protected override IReadOnlyList<PlacementUpdate> PlaceElements(WorkUnitMessenger workUnitMessenger)
		{
			var changeScope = new FamilySymbolChangeScope(_uiDocument.Document);
			// The reference is set before the prompt so that what the scope returns afterwards
			// reflects the changes made during the prompt.
			changeScope.SetReference();

			try
			{
				_uiDocument.PromptForFamilyInstancePlacement(_familySymbol);
			}
			catch (Exception e)
			{
				switch (e)
				{
					// Revit raises OperationCanceledException when the user ends the prompt.
					// Swallowing it, and InvalidOperationException, lets execution fall through to
					// the return, so instances placed before cancelling are still reported.
					case Autodesk.Revit.Exceptions.OperationCanceledException:
					case Autodesk.Revit.Exceptions.InvalidOperationException:
						break;
					// Any other exception is logged and rethrown with its original stack trace.
					default:
						LoggerSingleton.Instance.AddException(e);
						throw;
				}
			}
			
			// Each added element becomes an added update, paired with the element type read from
			// that element.
			return changeScope.GetAdded()
			                  .Select(element => PlacementUpdate.CreateAdded(new PlacementElement(element.GetElementType(),
				                                                                      element)))
			                  .ToList();
		}
	}
	
	public sealed class MatchPlacementAction : PlacementAction
	{
		private readonly UIDocument   _uiDocument;
		private readonly FamilySymbol _familySymbol;

		public MatchPlacementAction([NotNull] UIDocument uiDocument, [NotNull] FamilySymbol familySymbol,
		                             bool pinElements, bool transferParameters,
		                             WorkUnitMessenger workUnitMessenger) :
			base(uiDocument?.Document, pinElements, transferParameters, true, false, workUnitMessenger)
		{
			_uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
			_familySymbol = familySymbol ?? throw new ArgumentNullException(nameof(familySymbol));
		}

		protected override IReadOnlyList<PlacementUpdate> PlaceElements(WorkUnitMessenger workUnitMessenger)
		{
			var changeScope = new FamilySymbolChangeScope(_uiDocument.Document);
			changeScope.SetReference();

			try
			{
				_uiDocument.PromptToMatchElementType(_familySymbol);
			}
			catch (Exception e)
			{
				switch (e)
				{
					case Autodesk.Revit.Exceptions.OperationCanceledException:
					case Autodesk.Revit.Exceptions.InvalidOperationException:
						break;
					default:
						LoggerSingleton.Instance.AddException(e);
						throw;
				}
			}
			
			// Elements whose type the match prompt changed are read from GetChanged and reported
			// through CreateAdded, the same way ManualPlacementAction reports placed elements.
			return changeScope.GetChanged()
			                  .Select(element => PlacementUpdate.CreateAdded(new PlacementElement(element.GetElementType(),
				                                                                      element)))
			                  .ToList();
		}
	}
}
