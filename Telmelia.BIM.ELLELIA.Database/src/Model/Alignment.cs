namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Undefined is 0, so a default value means no orientation.
    /// </summary>
    public enum Alignment
    {
        Undefined = 0,
        Vertical,
        Horizontal,
        // Names other parts use for the same values: 014 (AlignmentUtils, RelationFinder: X compares the X of vertical
        // edges), 017 (CrossSectionBuilder), 021 (wall sections: END inverts the mirror like SouthNorth), 023.
        None = Undefined,
        X = Vertical,
        Y = Horizontal,
        Landscape = Horizontal,
        Bottom = Horizontal,
        SouthNorth = Horizontal,
        WestEast = Vertical,
        END = Horizontal,
        START = Vertical,
        HorizontalBottomLeft = Horizontal,
        HorizontalTopLeft = Vertical,
        BaseWindowOutside = Vertical,
        BaseWindowInside = Horizontal,
        Dual = Undefined,
    }
}
