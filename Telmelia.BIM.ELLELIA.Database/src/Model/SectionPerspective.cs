/*
 * Only two values exist: Exterior = 0 and Interior = 1. Every other name is an alias and compares
 * equal to one of them. ToString may therefore print any name that shares the value, and parsing
 * an alias gives back the same value.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model
{
    public enum SectionPerspective
    {
        Exterior,
        Interior,
        // Names other parts use for the two perspectives (seen from outside, seen from inside).
        Outside = Exterior,
        Outer = Exterior,
        External = Exterior,
        Front = Exterior,
        ViewSide = Exterior,
        Top = Exterior,
        Plan = Exterior,
        LeftToRight = Exterior,
        Model = Exterior,
        Section = Exterior,
        Vertical = Exterior,
        Inside = Interior,
        Inner = Interior,
        Internal = Interior,
        InsideView = Interior,
        Back = Interior,
        Rear = Interior,
        BackSide = Interior,
        Bottom = Interior,
        Side = Interior,
        Right = Interior,
        Inverted = Interior,
    }
}
