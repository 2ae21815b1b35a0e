using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.PlacementActions
{
	/// <summary>
	/// Ermöglicht das Einfügen von Familienelementen durch das Nutzen von vorhandenen Familieninstanzen.
	/// </summary>
	public sealed class MatchPlacementAction : PlacementAction
	{
		private readonly UIDocument _uiDocument;

		/// <summary>
		/// Erstellt eine neue Platzierung, die das Nutzen von vorhandenen Familieninstanzen ermöglicht.
		/// </summary>
		/// <param name="uiDocument">Die temporäre Dokumentenansicht.</param>
		/// <param name="familySymbol">Der Familientyp.</param>
		/// <param name="pinElements">Gibt an, ob die Elemente beim Einfügen gepinnt werden.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Der Parameter <paramref name="uiDocument"/> ist <see langword="null"/>.<br/>
		/// Der Parameter <paramref name="familySymbol"/> ist <see langword="null"/>.
		/// </exception>
		public MatchPlacementAction(UIDocument uiDocument, FamilySymbol familySymbol, bool pinElements) :
			base(uiDocument?.Document, familySymbol, pinElements, false)
		{
			_uiDocument = uiDocument ?? throw new System.ArgumentNullException(nameof(uiDocument));
		}

		/// <inheritdoc />
		public override void Execute()
		{
			// The reference is set before the prompt, so only instances created by matching are
			// collected afterwards.
			var documentScope = new DocumentChangeScope<FamilyInstance>(Document);
			documentScope.SetReference();

			try
			{
				_uiDocument.PromptToMatchElementType(FamilySymbol);
			}
			catch (System.Exception exception)
			{
				// Both exception types are taken as a user cancel and swallowed. Any other
				// exception is logged and rethrown unchanged.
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

			// Sill heights are overwritten only where the active view disallows manual sill
			// height.
			if (!ViewPlacementValidator.IsManualSillHeightAllowed(Document.ActiveView))
			{
				ApplySillHeights(documentScope.GetAdded());
			}

			PinFamilySymbolInstances();
		}
	}
}
