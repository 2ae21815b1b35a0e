/*
 * Maps each lift-and-slide layout value to a fixed, ordered list of pairs, each holding a sash
 * type and a rail number. CreateOrdered is one switch that returns a list literal for each case,
 * so the result depends only on the enum value and no state is kept between calls. Because this is
 * a record struct, two pairs with the same sash type and rail compare equal even when they sit at
 * different positions in a list.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
/// <summary>
/// Rail is a plain Int32 with no range check. The table below only uses 1, 2 or 3. SashType is the
/// database model enum.
/// </summary>
public readonly record struct LiftAndSlideRailAssignment(SashType SashType, Int32 Rail)
{
    /// <summary>
    /// Returns one entry per sash, in the order written in each case. That order is part of the
    /// result: swapping two elements inside a case changes what is returned even though the same
    /// pairs are still there. Each list holds two, three or four entries.
    /// </summary>
    public static IReadOnlyList<LiftAndSlideRailAssignment> CreateOrdered(LiftAndSlideType liftAndSlideType)
    {
        // Every branch returns or throws, so there is no fall-through and the matching case alone
        // decides the result.
        switch (liftAndSlideType)
        {
            // None yields an empty list rather than null, so the result can be iterated without a
            // null check.
            case LiftAndSlideType.None:
                return [];
            // Two-entry example: Aslid_2 gives [(Type2_Lifted, 1), (Type0_Static, 2)], a lifted
            // sash on rail 1 followed by a static sash on rail 2.
            case LiftAndSlideType.Aslid_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                ];
            // Slid_2 lists the static sash first, while Aslid_2 lists the lifted one first, so the
            // first element is not always the same kind of sash.
            case LiftAndSlideType.Slid_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                ];

            // Asld_2 and dlaS_2 below hold the same two sash types with their rails swapped: here
            // the lifted sash is on rail 1 and the slided on rail 2, and there the lifted is on 2
            // and the slided on 1.
            case LiftAndSlideType.Asld_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                ];
            case LiftAndSlideType.dlaS_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                ];
            // The same pair can appear more than once. Here (Type0_Static, 2) sits at positions 0
            // and 2, so these entries can only be told apart by index, not by value.
            case LiftAndSlideType.aSld_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                ];
            case LiftAndSlideType.aSdl_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                ];
            // Four entries on rails 2, 1, 1, 2: the lifted sashes take rails 2 and 1 and the
            // slided sashes take rails 1 and 2.
            case LiftAndSlideType.asLd_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                ];
            // Static sashes on rail 2 at both ends, with a slided sash and then a lifted sash,
            // both on rail 1, between them.
            case LiftAndSlideType.alSd_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                ];

            // Unlike aSdl_2, the last static entry here is on rail 1 rather than 2, so the two
            // static sashes use different rails.
            case LiftAndSlideType.Sdl_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 1),
                ];
            case LiftAndSlideType.saL_2:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 1),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 2),
                ];
            // From here to SSA_3, each case uses rails 1, 2 and 3 exactly once. The cases come in
            // pairs whose second member swaps rails 1 and 3 and keeps rail 2. Aas_3 has lifted
            // sashes on 1 and 2 and a static one on 3, while saa_3 has lifted on 3 and 2 and
            // static on 1. aAS_3 and SAA_3, AAS_3 and aaS_3, and Sas_3 and SSA_3 pair up the same
            // way.
            case LiftAndSlideType.Aas_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 3),
                ];
            case LiftAndSlideType.saa_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 1),
                ];
            case LiftAndSlideType.aAS_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 1),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 3),
                ];
            case LiftAndSlideType.SAA_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type0_Static, 3),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                ];
            case LiftAndSlideType.AAS_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 3),
                ];
            case LiftAndSlideType.aaS_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                ];
            case LiftAndSlideType.Sas_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 3),
                ];
            case LiftAndSlideType.SSA_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type2_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type1_Slided, 1),
                ];

            // Every case from here down repeats a case from the block above, in the same order.
            // Type0_Static, Type1_Slided and Type2_Lifted become Type3_Static, Type4_Slided and
            // Type5_Lifted, and the rails stay the same; for example, Aslid_3 matches Aslid_2.
            // Nothing in the code links the two blocks, so an edit to one does not carry over to
            // the other.
            case LiftAndSlideType.Aslid_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                ];
            case LiftAndSlideType.Asdil_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                ];
            case LiftAndSlideType.Asil_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                ];
            case LiftAndSlideType.Aisl_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                ];
            case LiftAndSlideType.Said_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                ];
            case LiftAndSlideType.dilA_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                ];
            case LiftAndSlideType.sail_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                ];
            // Same rail sequence 2, 1, 1, 2 as asLd_2, using the Type4 and Type5 sashes.
            case LiftAndSlideType.isal_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                ];
            case LiftAndSlideType.idal_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 1),
                ];
            case LiftAndSlideType.sial_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 1),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 2),
                ];
            // Uses the three-rail layout of Aas_3: lifted sashes on rails 1 and 2 and a static
            // sash on rail 3.
            case LiftAndSlideType.ialS_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 3),
                ];
            case LiftAndSlideType.Siad_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 1),
                ];
            case LiftAndSlideType.iladS_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 1),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 3),
                ];
            case LiftAndSlideType.SAAi_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type3_Static, 3),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                ];
            case LiftAndSlideType.AASi_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 3),
                ];
            case LiftAndSlideType.aaSi_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                ];
            case LiftAndSlideType.Sasi_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 1),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 3),
                ];
            case LiftAndSlideType.SSAi_3:
                return
                [
                    new LiftAndSlideRailAssignment(SashType.Type5_Lifted, 3),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 2),
                    new LiftAndSlideRailAssignment(SashType.Type4_Slided, 1),
                ];
            default:
                // Any value without a case throws here instead of returning an empty list. That
                // includes a number cast to LiftAndSlideType that is not a defined member, so a
                // new enum member needs its own case before it can be passed in.
                throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null);
        }
    }
}
