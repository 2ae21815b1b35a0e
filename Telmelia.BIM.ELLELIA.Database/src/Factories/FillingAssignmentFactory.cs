/*
 * Turns a dictionary of fillings into assignments. Each glass or panel with a negative SharedId
 * gets its own assignment, in the dictionary's enumeration order. Every positive SharedId then
 * becomes one compound assignment that pairs the glass and the panel carrying that id. A filling
 * with SharedId 0 yields no assignment at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Factories
{
    public static class FillingAssignmentFactory
    {
        public static IReadOnlyList<FillingAssignment> Create(
            IReadOnlyDictionary<int, Filling> fillings)
        {
            if (fillings == null) throw new ArgumentNullException(nameof(fillings));

            var assignments = new List<FillingAssignment>();
            var sharedIds = new HashSet<int>();

            foreach (var filling in fillings.Values)
            {
                switch (filling.FillingType)
                {
                    case FillingType.Glass:
                        if (filling.SharedId < 0) assignments.Add(FillingAssignment.FromGlass(filling));
                        break;
                    case FillingType.Panel:
                        if (filling.SharedId < 0) assignments.Add(FillingAssignment.FromPanel(filling));
                        break;
                    default:
                        // Any type other than Glass or Panel, FillingType.None included, aborts
                        // the whole call.
                        throw new ArgumentOutOfRangeException(nameof(filling.FillingType), filling.FillingType, null);
                }
                sharedIds.Add(filling.SharedId);
            }

            // Single throws when a positive SharedId has no glass or no panel, or has two of
            // either. So each shared id must mark exactly one glass and one panel.
            foreach (var sharedId in sharedIds)
                if (sharedId > 0)
                    assignments.Add(FillingAssignment.FromCompound(
                        fillings.Values.Single(s => s.FillingType == FillingType.Glass && s.SharedId == sharedId),
                        fillings.Values.Single(s => s.FillingType == FillingType.Panel && s.SharedId == sharedId)));

            return assignments;
        }
    }
}
