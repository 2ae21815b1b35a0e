/*
 * Works out which sash types each filling is used with, and picks one default concrete sash type
 * per filling. GetUsedFillingSashTypes walks both sides of every section and groups their database
 * sash types under the filling id. GetDefaultFillingSashTypes expands each group into concrete
 * SashType values through the usedSashTypes map. It then picks one by a fixed priority order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.Database.Factories
{
    public static class FillingSashTypeFactory
    {
        public static Dictionary<int, HashSet<DatabaseSashType>> GetUsedFillingSashTypes(
            IReadOnlyList<Section> usedSections,
            IReadOnlyDictionary<DatabaseSashType, IReadOnlyCollection<SashType>> usedSashTypes)
        {
            if (usedSections == null) throw new ArgumentNullException(nameof(usedSections));

            var usedFillingSashTypes = new Dictionary<int, HashSet<DatabaseSashType>>();
            foreach (var usedSection in usedSections)
            {
                // A side without a filling is skipped. A side whose database sash type is not a
                // key of usedSashTypes is skipped too, so later lookups for that type can succeed.
                if (usedSection.Side1.Filling?.Id is {} leftFillingId)
                {
                    if (usedSashTypes.ContainsKey(usedSection.Side1.Sashtype))
                        usedFillingSashTypes.AddNested(leftFillingId, usedSection.Side1.Sashtype);
                }

                if (usedSection.Side2.Filling?.Id is {} rightFillingId)
                {
                    if (usedSashTypes.ContainsKey(usedSection.Side2.Sashtype))
                        usedFillingSashTypes.AddNested(rightFillingId, usedSection.Side2.Sashtype);
                }
            }

            return usedFillingSashTypes;
        }

        public static Dictionary<int, SashType> GetDefaultFillingSashTypes(
            IReadOnlyDictionary<int, IReadOnlyCollection<DatabaseSashType>> usedFillingSashTypes,
            IReadOnlyDictionary<DatabaseSashType, IReadOnlyCollection<SashType>> usedSashTypes)
        {
            if (usedFillingSashTypes == null) throw new ArgumentNullException(nameof(usedFillingSashTypes));
            if (usedSashTypes == null) throw new ArgumentNullException(nameof(usedSashTypes));

            var defaultFillingSashTypes = new Dictionary<int, SashType>();
            foreach (var usedFillingSashTypePair in usedFillingSashTypes)
            {
                // Unknown is filtered out here. If none of a filling's database types map to a
                // known SashType, this set stays empty and GetDefaultSashType throws.
                var innerSashTypes = new HashSet<SashType>();
                foreach (var databaseSashType in usedFillingSashTypePair.Value)
                    if (usedSashTypes.TryGetValue(databaseSashType, out var result))
                        innerSashTypes.UnionWith(result.Where(item => item != SashType.Unknown));

                var defaultSashType = GetDefaultSashType(innerSashTypes);
                defaultFillingSashTypes.Add(usedFillingSashTypePair.Key, defaultSashType);
            }

            return defaultFillingSashTypes;
        }

        /// <summary>
        /// Returns the first match in a fixed order: sliding types, then lift-and-slide, fixed
        /// inside and outside, turn, and door. For example, {TurnInsideLeft, FixedInside} yields
        /// FixedInside. When none of these are present, it returns whatever First yields from the
        /// collection's enumeration.
        /// </summary>
        private static SashType GetDefaultSashType(IReadOnlyCollection<SashType> usedSashTypes)
        {
            if (usedSashTypes.Count == 0) throw new ArgumentException("Value cannot be an empty collection.", nameof(usedSashTypes));

            if (usedSashTypes.Contains(SashType.FixedSlide)) return SashType.FixedSlide;
            if (usedSashTypes.Contains(SashType.OpenLeftSlide)) return SashType.OpenLeftSlide;
            if (usedSashTypes.Contains(SashType.OpenRightSlide)) return SashType.OpenRightSlide;
            if (usedSashTypes.Contains(SashType.FixedLiftAndSlide)) return SashType.FixedLiftAndSlide;
            if (usedSashTypes.Contains(SashType.OpenLeftLiftAndSlide)) return SashType.OpenLeftLiftAndSlide;
            if (usedSashTypes.Contains(SashType.OpenRightLiftAndSlide)) return SashType.OpenRightLiftAndSlide;
            if (usedSashTypes.Contains(SashType.FixedInside)) return SashType.FixedInside;
            if (usedSashTypes.Contains(SashType.FixedOutside)) return SashType.FixedOutside;
            if (usedSashTypes.Contains(SashType.TurnInsideLeft)) return SashType.TurnInsideLeft;
            if (usedSashTypes.Contains(SashType.TurnInsideRight)) return SashType.TurnInsideRight;
            if (usedSashTypes.Contains(SashType.TurnOutsideLeft)) return SashType.TurnOutsideLeft;
            if (usedSashTypes.Contains(SashType.TurnOutsideRight)) return SashType.TurnOutsideRight;
            if (usedSashTypes.Contains(SashType.DoorInsideLeft)) return SashType.DoorInsideLeft;
            if (usedSashTypes.Contains(SashType.DoorInsideRight)) return SashType.DoorInsideRight;
            if (usedSashTypes.Contains(SashType.DoorOutsideLeft)) return SashType.DoorOutsideLeft;
            if (usedSashTypes.Contains(SashType.DoorOutsideRight)) return SashType.DoorOutsideRight;

            return usedSashTypes.First();
        }
    }
}
