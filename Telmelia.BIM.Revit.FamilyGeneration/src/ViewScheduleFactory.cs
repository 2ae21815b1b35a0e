/*
 * Builds a Revit schedule for the windows, doors or window-protection elements of one
 * classification. It filters the given elements to that classification and finds, on each element,
 * the plug-in's schedule parameters, stopping at the first element that resolves each one. It
 * turns every parameter found into a schedulable field and adds the fields as columns. It then
 * merges the headers of adjacent columns that share a parameter group. All of this runs in a
 * transaction of its own, so no other transaction may be open on the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Creates the schedule of one fenestration classification: a column for each of the plug-in's schedule
    /// parameters that an element of that classification carries, columns of one parameter group under a common
    /// header (the way the plug-in's newer schedule command builds it).
    /// </summary>
    public sealed class ViewScheduleFactory
    {
        /// <summary>
        /// The order of this array sets the column order, and therefore which columns end up next
        /// to each other and can share a group header.
        /// </summary>
        private static readonly UnlinkedParameterDefinitionType[] ScheduleParameters =
        {
            UnlinkedParameterDefinitionType.ElementIdIdentifier,
            UnlinkedParameterDefinitionType.ElevationIdentifier,
            UnlinkedParameterDefinitionType.Quantity,
            UnlinkedParameterDefinitionType.ElevationArticleNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationNameIdentifier,
            UnlinkedParameterDefinitionType.ElevationDescriptionIdentifier,
            UnlinkedParameterDefinitionType.ElevationNoteIdentifier,
            UnlinkedParameterDefinitionType.ElevationPositionIdentifier,
            UnlinkedParameterDefinitionType.ElevationWorkspaceIdentifier,
            UnlinkedParameterDefinitionType.ElevationConstructionElementLabelIdentifier,
            UnlinkedParameterDefinitionType.ElevationFabricationPartNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationRoomNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationRoomNameIdentifier,
            UnlinkedParameterDefinitionType.ElevationSidemarkIdentifier,
            UnlinkedParameterDefinitionType.ElevationFabricationIncludedInPrefabricationIdentifier,
            UnlinkedParameterDefinitionType.AngleOpeningIdentifier,
            UnlinkedParameterDefinitionType.AngleWallIdentifier,
            UnlinkedParameterDefinitionType.HandingIdentifier,
            UnlinkedParameterDefinitionType.ProductNumberIdentifier,
            UnlinkedParameterDefinitionType.GlazingIdentifier,
            UnlinkedParameterDefinitionType.GlassStructureIdentifier,
            UnlinkedParameterDefinitionType.WindowTypeInformationIdentifier,
            UnlinkedParameterDefinitionType.ConstructionHeightIdentifier,
            UnlinkedParameterDefinitionType.ConstructionWidthIdentifier,
            UnlinkedParameterDefinitionType.DesignHeightIdentifier,
            UnlinkedParameterDefinitionType.DesignWidthIdentifier,
            UnlinkedParameterDefinitionType.WindowProtectionTypeInformationIdentifier,
        };

        /// <summary>
        /// The category whose schedule is created for ElementClassification.WindowProtection.
        /// </summary>
        private const BuiltInCategory WindowProtectionCategory = (BuiltInCategory)(-2000173);

        private readonly Document _document;

        public ViewScheduleFactory(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>
        /// Creates and commits the schedule of <paramref name="classification"/>; the elements of other
        /// classifications are passed over.
        /// </summary>
        public ViewSchedule Create(ElementClassification classification, IEnumerable<FenestrationElement<Element>> fenestrationElements)
        {
            if (fenestrationElements is null)
                throw new ArgumentNullException(nameof(fenestrationElements));

            // An empty list still yields a committed schedule for the category, only with no
            // columns.
            var elements = fenestrationElements.Where(element => element.Classification == classification).ToList();
            var scheduleParameters = UnlinkedParameterDefinitionFactory.Create(ScheduleParameters).ToList();

            // If anything below throws, the transaction is disposed without a commit and the new
            // schedule is rolled back.
            using (var transaction = TransactionFactory.CreateOpenTransaction(_document, GenerationTranslation.Tx("Bauteilliste erstellt")))
            {
                var schedule = ViewSchedule.CreateSchedule(_document, new ElementId(GetCategory(classification)));
                var schedulableFields = schedule.Definition.GetSchedulableFields();

                // Each parameter is resolved to a field by the first element that carries it.
                var fields = new Dictionary<int, SchedulableField>();
                // The dictionary is keyed by the index into scheduleParameters, so a later element
                // is asked only for parameters that no earlier element has resolved.
                foreach (var element in elements)
                {
                    var parameterController = new ElementParameterController(element.Source);
                    for (var index = 0; index < scheduleParameters.Count; index++)
                    {
                        if (fields.ContainsKey(index) || !parameterController.TryGetParameter(scheduleParameters[index], out var parameter))
                            continue;

                        // A parameter found on the element but not offered by the schedule's
                        // category gets no entry, so the next element is tried for it.
                        var field = schedulableFields.FirstOrDefault(item => item.ParameterId == parameter.ElementId);
                        if (field != null)
                            fields.Add(index, field);
                    }
                }

                // Columns follow the order of the schedule parameters.
                var used = new List<UnlinkedParameterDefinition>();
                for (var index = 0; index < scheduleParameters.Count; index++)
                {
                    if (!fields.TryGetValue(index, out var field))
                        continue;

                    // The schedule is new, so the first field added becomes column 0, and the
                    // position in used equals the column index; the header grouping below relies
                    // on this.
                    schedule.Definition.AddField(field);
                    used.Add(scheduleParameters[index]);
                }

                // Runs of adjacent columns of one parameter group share a header.
                for (int start = 0, end = 0; start < used.Count; start = end)
                {
                    // With used groups A, A, B, C, C, C, the first pass covers columns 0–1, then
                    // column 2 alone, then columns 3–5.
                    var group = used[start].GroupTypeId;
                    // The empty body only moves end past the run of equal groups; end stops at the
                    // first column of another group or at used.Count.
                    for (end = start + 1; end < used.Count && used[end].GroupTypeId == group; end++)
                    {
                    }

                    // A run of one column gets no shared header; otherwise columns start to end −
                    // 1 in header row 0 are merged under the group's label.
                    if (end - 1 > start)
                        schedule.GroupHeaders(0, start, 0, end - 1, LabelUtils.GetLabelForGroup(group));
                }

                transaction.Commit();
                return schedule;
            }
        }

        /// <summary>
        /// Any classification other than these three throws, which also ends Create before a
        /// schedule is made.
        /// </summary>
        private static BuiltInCategory GetCategory(ElementClassification classification)
        {
            switch (classification)
            {
                case ElementClassification.Fenestration:
                    return BuiltInCategory.OST_Windows;
                case ElementClassification.FenestrationDoor:
                    return BuiltInCategory.OST_Doors;
                case ElementClassification.WindowProtection:
                    return WindowProtectionCategory;
                default:
                    throw new ArgumentOutOfRangeException(nameof(classification), classification, null);
            }
        }
    }
}
