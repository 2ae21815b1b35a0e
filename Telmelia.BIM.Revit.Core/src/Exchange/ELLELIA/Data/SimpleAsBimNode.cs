/*
 * Holds an identifier together with integer row and column positions, stored without any checks.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data
{
    public sealed class SimpleAsBimNode
    {
        public Guid Id { get; }
        public int Row { get; }
        public int Column { get; }
        public SimpleAsBimNode(Guid id, int row, int column)
        {
            Id = id;
            Row = row;
            Column = column;
        }
    }
}
