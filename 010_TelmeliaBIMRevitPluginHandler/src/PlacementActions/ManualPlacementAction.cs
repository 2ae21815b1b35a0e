using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.PlacementActions
{
	/// <summary>
	/// Fügt eine Familie manuell ein.
	/// </summary>
	public sealed class ManualPlacementAction : PlacementAction
	{
		private readonly UIDocument _uiDocument;

		/// <summary>
		/// Erstellt eine neue manuelle Platzierung.
		/// </summary>
		/// <param name="uiDocument">Die temporäre Dokumentenansicht.</param>
		/// <param name="familySymbol">Der Familientyp.</param>
		/// <param name="pinElements">Gibt an, ob die Elemente beim Einfügen gepinnt werden.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Der Parameter <paramref name="uiDocument"/> ist <see langword="null"/>.<br/>
		/// Der Parameter <paramref name="familySymbol"/> ist <see langword="null"/>.
		/// </exception>
		public ManualPlacementAction(UIDocument uiDocument, FamilySymbol familySymbol, bool pinElements) :
			base(uiDocument?.Document, familySymbol, pinElements, false)
		{
			_uiDocument = uiDocument ?? throw new System.ArgumentNullException(nameof(uiDocument));
		}

		/// <inheritdoc />
		public override void Execute()
		{
			// The reference is taken before the prompt so that GetAdded returns only the instances
			// the user places during this prompt.
			var documentScope = new DocumentChangeScope<FamilyInstance>(Document);
			documentScope.SetReference();

			try
			{
				_uiDocument.PromptForFamilyInstancePlacement(FamilySymbol);
			}
			catch (System.Exception exception)
			{
				// Cancelling the prompt is treated as a normal end. Instances placed before the
				// cancel still get sill heights and pinning below.
				if (exception is OperationCanceledException || exception is InvalidOperationException)
				{
					// Der Vorgang wird vom Benutzer abgebrochen.
				}
				else
				{
					LoggerSingleton.Instance.AddException(exception);
					throw;
				}
			}

			// In views where manual sill height is not allowed, the computed sill heights replace
			// the height at which the user placed the instances.
			if (!ViewPlacementValidator.IsManualSillHeightAllowed(Document.ActiveView))
			{
				ApplySillHeights(documentScope.GetAdded());
			}

			PinFamilySymbolInstances();
		}
	}
}
