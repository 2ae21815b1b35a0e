/*
 * Pairs a selection name with its ColorSelectionLock and never changes either value afterwards. A
 * null name throws, but the lock is stored without a null check.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class ColorSectionLockItem
    {
        public ColorSectionLockItem(string selectionName, ColorSelectionLock colorSelectionLock)
        {
            ColorSelectionLock = colorSelectionLock;
            SelectionName = selectionName ?? throw new System.ArgumentNullException(nameof(selectionName));
        }

        public string SelectionName { get; }

        public ColorSelectionLock ColorSelectionLock { get; }
    }
}
