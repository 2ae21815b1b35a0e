/*
 * Turns a value of one of the enumerations the plug-in shows into the text the user reads. A
 * German source text is chosen by enum type and then by value, and the result always goes through
 * GenerationTranslation.Tx. Anything without a listed text falls back to the value's own name.
 */
using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>The texts the user reads for the values of the enumerations the plug-in shows.</summary>
    public static class EnumTranslation
    {
        public static string Get(Enum value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));

            // Null is rejected up front so that GetSourceText can call ToString on any value it is
            // given.
            return GenerationTranslation.Tx(GetSourceText(value));
        }

        private static string GetSourceText(Enum value)
        {
            switch (value)
            {
                // The type patterns pick the enumeration, and the inner switch picks the value.
                case ElementClassification classification:
                    switch (classification)
                    {
                        case ElementClassification.Door: return "Türelement";
                        case ElementClassification.Window: return "Fensterelement";
                        case ElementClassification.CurtainWall: return "Fassadenelement";
                        case ElementClassification.Unknown: return "Unbekannt";
                    }

                    // A value of a handled enum type that is not listed, such as an integer cast
                    // to the enum, leaves the outer switch here and takes the name fallback.
                    break;
                case FamilyHostingBehavior hostingBehavior:
                    switch (hostingBehavior)
                    {
                        case FamilyHostingBehavior.None: return "Generisch";
                        case FamilyHostingBehavior.Wall: return "Wandbasiert";
                        case FamilyHostingBehavior.Floor: return "Geschossdeckenbasiert";
                        case FamilyHostingBehavior.Ceiling: return "Deckenbasiert";
                        case FamilyHostingBehavior.Roof: return "Dachbasiert";
                        case FamilyHostingBehavior.Face: return "Flächenbasiert";
                    }

                    break;
                case ElevationShape shape:
                    switch (shape)
                    {
                        case ElevationShape.Rectangular: return "Rechteckig";
                        case ElevationShape.Round: return "Rund";
                        case ElevationShape.Complex: return "Freiform";
                    }

                    break;
            }

            // Other enum types land here too. The text is the member name, or the number for an
            // undefined value, and Get still passes it to Tx as its source text.
            return value.ToString();
        }
    }
}
