using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Revit.FamilyGeneration.Placement
{
	/// <summary>
	/// Ermöglicht das Ersetzen von Elementen.
	/// </summary>
	public sealed class ReplacePlacementAction : PlacementAction
	{
		private readonly Element _replaceElement;
		private readonly Guid _instanceGuid;
		private readonly IReadOnlyDictionary<Guid, ElevationInstance> _elevationInstances;

		/// <summary>
		/// Erstellt eine neue Platzierung, die das Ersetzen von Elementen ermöglicht.
		/// </summary>
		/// <param name="document">Das zu ersetzende Dokument.</param>
		/// <param name="familySymbol">Der Familientyp.</param>
		/// <param name="pinElements">Gibt an, ob die Elemente beim Einfügen gepinnt werden.</param>
		/// <param name="replaceElement">Das zu ersetzende Element.</param>
		/// <param name="instanceGuid">Die Instanz-ID, die zugewiesen wird.</param>
		/// <param name="elevationInstances">Die verfügbaren Instanzen der Positionen.</param>
		public ReplacePlacementAction(Document document, FamilySymbol familySymbol, bool pinElements, Element replaceElement, Guid instanceGuid, IReadOnlyDictionary<Guid, ElevationInstance> elevationInstances) :
			base(document, familySymbol, pinElements, true)
		{
			_replaceElement = replaceElement ?? throw new ArgumentNullException(nameof(replaceElement));
			_instanceGuid = instanceGuid;
			_elevationInstances = elevationInstances ?? throw new ArgumentNullException(nameof(elevationInstances));
		}

		/// <summary>
		/// The form the plug-in's work providers call: one element that takes one elevation instance
		/// (none for <see cref="ElevationInstance.Empty"/>); parameters are transferred by the generator.
		/// </summary>
		public ReplacePlacementAction(Document document, FamilySymbol familySymbol, bool pinElements, bool transferParameters, Element replaceElement, ElevationInstance elevationInstance, Telmelia.BIM.Revit.Core.Worker.WorkUnitMessenger workUnitMessenger) :
			this(document, familySymbol, pinElements, replaceElement, elevationInstance.InstanceGuid,
				elevationInstance == ElevationInstance.Empty ? new Dictionary<Guid, ElevationInstance>() : new Dictionary<Guid, ElevationInstance> { { elevationInstance.InstanceGuid, elevationInstance } })
		{
		}

		/// <inheritdoc />
		public override void Execute()
		{
			// Replacement runs first because it may delete the old element. The parameters must
			// then be written to the returned instance.
			var replacedElement = ReplaceElement();
			SetElevationInstance(replacedElement);

			PinFamilySymbolInstances();
		}

		private void SetElevationInstance(Element replacedElement)
		{
			// An instance Guid that is not among the available instances leaves the new element's
			// parameters untouched, without any error.
			if (!_elevationInstances.TryGetValue(_instanceGuid, out var elevationInstance))
			{
				return;
			}

			var newParameterController = new ElementParameterController(replacedElement);
			if (newParameterController.TryGetParameter(UnlinkedParameterDefinitionType.InstanceGuid, out var instanceGuidParameterAccess))
			{
				// The "B" format writes the Guid with braces.
				instanceGuidParameterAccess.String = _instanceGuid.ToString("B");
			}

			if (newParameterController.TryGetParameter(UnlinkedParameterDefinitionType.Description, out var descriptionParameterAccess))
			{
				descriptionParameterAccess.String = elevationInstance.Description;
			}

			if (newParameterController.TryGetParameter(UnlinkedParameterDefinitionType.Location, out var locationInObjectParameterAccess))
			{
				locationInObjectParameterAccess.String = elevationInstance.LocationInObject;
			}
		}

		private FamilyInstance ReplaceElement()
		{
			// Only family instances and walls can be replaced. Any other element type throws.
			switch (_replaceElement)
			{
				case FamilyInstance familyInstance:
					// The element is unpinned first, because a pinned element cannot be deleted or
					// changed.
					familyInstance.Pinned = false;
					// Changing the type in place keeps the element's identity and placement.
					// Recreating it is only the fallback when the symbol is not a valid type for
					// this instance.
					if (familyInstance.GetValidTypes().Contains(FamilySymbol.Id))
					{
						return ChangeSymbol(familyInstance);
					}

					return ReplaceSymbol(familyInstance);

				case Wall wall:
					wall.Pinned = false;
					var levelId = wall.LevelId;
					var level = (Level)Document.GetElement(levelId);
					var location = wall.Location as LocationCurve;
					var curve = location.Curve;
					// The new instance goes at the curve's midpoint. For example, end points at
					// x=0 and x=10 place it at x=5.
					var point = (curve.GetEndPoint(0) + curve.GetEndPoint(1)) / 2.0f;
					var height = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
					var baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
					var wallType = wall.WallType;

					// The wall is recreated from the stored curve, type, level, height and offset,
					// and the new instance is hosted on the new wall.
					Document.Delete(wall.Id);
					var newWall = Wall.Create(Document, curve, wallType.Id, levelId, height, baseOffset, true, false);

					return Document.Create.NewFamilyInstance(point, FamilySymbol, newWall, level, StructuralType.NonStructural);
			}

			throw new ArgumentOutOfRangeException(nameof(_replaceElement), _replaceElement, null);
		}

		/// <summary>
		/// Ändert lediglich den Familientyp zu dem gewünschten Typ.
		/// </summary>
		/// <param name="familyInstance">Die zu ersetzenden Elemente</param>
		/// <returns>Das erstellte/geänderte Element.</returns>
		private FamilyInstance ChangeSymbol(FamilyInstance familyInstance)
		{
			familyInstance.ChangeTypeId(FamilySymbol.Id);
			return familyInstance;
		}

		/// <summary>
		/// Verwirft das vorhandene Element und erstellt ein neues Element an dessen Stelle.
		/// </summary>
		/// <param name="familyInstance">Die zu ersetzenden Elemente.</param>
		/// <returns>Das erstellte Element.</returns>
		private FamilyInstance ReplaceSymbol(FamilyInstance familyInstance)
		{
			// Position, host, level and orientation are read before Delete, because the instance
			// is no longer usable after it is deleted.
			var facingOrientation = familyInstance.FacingOrientation;

			var levelId = familyInstance.LevelId;
			var level = (Level)Document.GetElement(levelId);

			var point = ((LocationPoint)familyInstance.Location).Point;
			var host = familyInstance.Host;
			var structuralType = familyInstance.StructuralType;

			Document.Delete(familyInstance.Id);
			var newFamilyInstance = Document.Create.NewFamilyInstance(point, FamilySymbol, host, level, structuralType);

			// The whole facing orientation is compared, within 1E-5. A flip is done
			// only when it differs from the original.
			if (!newFamilyInstance.FacingOrientation.IsAlmostEqualTo(facingOrientation, 1E-5))
			{
				newFamilyInstance.flipFacing();
			}

			return newFamilyInstance;
		}
	}
}
