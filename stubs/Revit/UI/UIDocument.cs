// Stand-in for the Autodesk Revit API (not the real library): a document open in the UI, with its active view,
// selection and the interactive prompts. What the user would click is queued by the host or test beforehand.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        private readonly Queue<IReadOnlyList<(XYZ Point, Element Host)>> _placements = new Queue<IReadOnlyList<(XYZ, Element)>>();

        public UIDocument(Document document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }

        public UIApplication Application => new UIApplication(Document.Application);

        public Selection.Selection Selection { get; }

        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.SetActiveView(value);
        }

        /// <summary>
        /// Stand-in: queues what the user does in the next <see cref="PromptForFamilyInstancePlacement"/>: click the
        /// given points (on <paramref name="host"/>, e.g. a wall, when the family needs one), then press Esc.
        /// </summary>
        public void EnqueueInstancePlacement(Element host, params XYZ[] points)
        {
            _placements.Enqueue(points.Select(point => (point, host)).ToList());
        }

        /// <summary>
        /// Lets the user place instances of <paramref name="familySymbol"/>. Each queued click places one instance; the
        /// prompt always ends the way the user ends it, with Esc (an <see cref="Exceptions.OperationCanceledException"/>).
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (familySymbol is null)
                throw new ArgumentNullException(nameof(familySymbol));

            EnsurePromptPossible();
            if (_placements.Count > 0)
            {
                var clicks = _placements.Dequeue();
                using (var transaction = new Transaction(Document, $"Place {familySymbol.FamilyName}"))
                {
                    transaction.Start();
                    familySymbol.Activate();
                    foreach (var (point, host) in clicks)
                        Document.Create.NewFamilyInstance(point, familySymbol, host, FindLevel(host, point), StructuralType.NonStructural);

                    transaction.Commit();
                }
            }

            throw new Exceptions.OperationCanceledException("The placement was ended by the user.");
        }

        /// <summary>Lets the user pick elements that take over <paramref name="elementType"/>; the user ends it with Esc.</summary>
        public void PromptToMatchElementType(ElementType elementType)
        {
            if (elementType is null)
                throw new ArgumentNullException(nameof(elementType));

            EnsurePromptPossible();
            throw new Exceptions.OperationCanceledException("Matching was ended by the user.");
        }

        private void EnsurePromptPossible()
        {
            if (Document.IsModifiable)
                throw new Exceptions.InvalidOperationException("A prompt cannot start while a transaction is open.");
            if (Document.ActiveView is null)
                throw new Exceptions.InvalidOperationException("There is no active view to work in.");
        }

        private Level FindLevel(Element host, XYZ point)
        {
            if (host != null && Document.GetElement(host.LevelId) is Level hostLevel)
                return hostLevel;

            if (Document.ActiveView is ViewPlan plan)
                return plan.GenLevel;

            return Document.Elements.OfType<Level>()
                .Where(level => level.Elevation <= point.Z + 1e-9)
                .OrderByDescending(level => level.Elevation)
                .FirstOrDefault();
        }
    }
}
