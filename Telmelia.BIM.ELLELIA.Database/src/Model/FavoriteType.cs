/*
 * Flags with distinct bits, so sides combine, e.g. BaseLeft | SashRight = 9.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Database.Model
{
    [Flags]
    public enum FavoriteType
    {
        None = 0,
        BaseLeft = 1,
        BaseRight = 2,
        SashLeft = 4,
        SashRight = 8
    }
}
