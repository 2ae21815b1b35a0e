using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Scopes;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// One way of bringing a generated family symbol into the model (placing new instances, matching existing ones,
    /// replacing old ones). The generator calls <see cref="Place"/>. A placement either overrides
    /// <see cref="PlaceElements"/> and reports what it did, or overrides <see cref="Execute"/>, in which case the
    /// placed and changed instances are found by comparing the document before and after.
    /// Interactive placements run outside any transaction (Revit's prompts open their own); the others run inside
    /// the generator's transaction.
    /// </summary>
    public abstract class PlacementAction
    {
        /// <summary>A placement that reports its own updates (<see cref="PlaceElements"/>).</summary>
        protected PlacementAction(Document document, bool pinElements, bool transferParameters, bool requiresUserInteraction,
            bool replacesElements, WorkUnitMessenger workUnitMessenger)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            PinElements = pinElements;
            TransferParameters = transferParameters;
            RequiresUserInteraction = requiresUserInteraction;
            ReplacesElements = replacesElements;
            WorkUnitMessenger = workUnitMessenger ?? throw new ArgumentNullException(nameof(workUnitMessenger));
        }

        /// <summary>A placement of <paramref name="familySymbol"/> that overrides <see cref="Execute"/>; replacing needs no user.</summary>
        protected PlacementAction(Document document, FamilySymbol familySymbol, bool pinElements, bool replacesElements)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            FamilySymbol = familySymbol ?? throw new ArgumentNullException(nameof(familySymbol));
            PinElements = pinElements;
            ReplacesElements = replacesElements;
            RequiresUserInteraction = !replacesElements;
            WorkUnitMessenger = new WorkUnitMessenger();
        }

        public Document Document { get; }

        /// <summary>The symbol placed (null when the placement keeps it itself).</summary>
        public FamilySymbol FamilySymbol { get; }

        public bool PinElements { get; }

        public bool TransferParameters { get; }

        /// <summary>Whether the user places or picks elements (then no transaction may be open).</summary>
        public bool RequiresUserInteraction { get; }

        /// <summary>Whether existing elements are replaced rather than new ones placed.</summary>
        public bool ReplacesElements { get; }

        protected WorkUnitMessenger WorkUnitMessenger { get; }

        /// <summary>
        /// Runs the placement. Instances the user placed in a view without visible height (a plan) get the sill height
        /// of their family type; the elements touched are pinned when asked.
        /// </summary>
        public IReadOnlyList<PlacementUpdate> Place()
        {
            var updates = PlaceElements(WorkUnitMessenger);
            var elements = updates.Select(update => update.Element.Element).Where(element => element.IsValidObject).ToList();

            if (RequiresUserInteraction && !ViewPlacementValidator.IsManualSillHeightAllowed(Document.ActiveView))
            {
                ApplySillHeights(updates.Where(update => update.UpdateType == PlacementUpdateType.Added)
                    .Select(update => update.Element.Element)
                    .OfType<FamilyInstance>()
                    .Where(instance => instance.IsValidObject));
            }

            if (PinElements)
                Pin(elements);

            return updates;
        }

        /// <summary>Places the elements and reports them; by default runs <see cref="Execute"/> and compares the document.</summary>
        protected virtual IReadOnlyList<PlacementUpdate> PlaceElements(WorkUnitMessenger workUnitMessenger)
        {
            var changeScope = new FamilySymbolChangeScope(Document);
            changeScope.SetReference();

            Execute();

            return changeScope.GetAdded()
                .Select(element => PlacementUpdate.CreateAdded(new PlacementElement(element.GetElementType(), element)))
                .Concat(changeScope.GetChanged().Select(element => PlacementUpdate.CreateChanged(new PlacementElement(element.GetElementType(), element))))
                .ToList();
        }

        /// <summary>Places the elements (for placements that do not report them themselves).</summary>
        public virtual void Execute()
        {
            throw new NotSupportedException($"{GetType().Name} overrides neither {nameof(PlaceElements)} nor {nameof(Execute)}.");
        }

        /// <summary>Pins every instance of <see cref="FamilySymbol"/> when pinning is asked for.</summary>
        protected void PinFamilySymbolInstances()
        {
            if (!PinElements || FamilySymbol is null)
                return;

            Pin(Document.CollectElements<FamilyInstance>().Where(instance => instance.Symbol.Id == FamilySymbol.Id));
        }

        /// <summary>Gives each instance the sill height its family type was generated for.</summary>
        protected void ApplySillHeights(IEnumerable<FamilyInstance> familyInstances)
        {
            if (familyInstances is null)
                throw new ArgumentNullException(nameof(familyInstances));

            var changes = new List<(IParameter Target, double SillHeight)>();
            foreach (var familyInstance in familyInstances)
            {
                if (!new ElementParameterController(familyInstance.Symbol, false).TryGetParameter(UnlinkedParameterDefinitionType.FamilySillHeight, out var sillHeight) ||
                    !sillHeight.HasValue)
                    continue;

                if (new ElementParameterController(familyInstance, false).TryGetParameter(UnlinkedParameterDefinitionType.FamilyCurrentElevationHeight, out var current))
                    changes.Add((current, sillHeight.Double));
            }

            if (changes.Count == 0)
                return;

            using (var transaction = TransactionFactory.CreateGeneralTransaction(Document, GenerationTranslation.Tx("Brüstungshöhe setzen")))
            {
                foreach (var (target, value) in changes)
                    target.Double = value;

                transaction.Commit();
            }
        }

        private void Pin(IEnumerable<Element> elements)
        {
            var unpinned = elements.Where(element => !element.Pinned).ToList();
            if (unpinned.Count == 0)
                return;

            using (var transaction = TransactionFactory.CreateGeneralTransaction(Document, GenerationTranslation.Tx("Elemente fixieren")))
            {
                foreach (var element in unpinned)
                    element.Pinned = true;

                transaction.Commit();
            }
        }
    }
}
