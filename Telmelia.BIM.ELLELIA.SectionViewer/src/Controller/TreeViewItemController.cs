/*
 * Static helpers that add Expand and Collapse entries to a tree item's existing context menu and
 * walk a WPF tree of TreeViewItem objects. Each added entry's click handler calls
 * ExpandTreeViewItems on the item it was added to, so the item's ContextMenu must be created
 * before the add methods run. Expansion and the generic search both recurse through Items and
 * follow only entries that are themselves TreeViewItem objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Controller
{
    public static class TreeViewItemController
    {
        /// <summary>
        /// Appends Expand and then Collapse, in that order. Nothing checks for existing entries, so
        /// calling this twice on one item adds a second pair.
        /// </summary>
        public static void AddDefaultContextMenu(TreeViewItem treeViewItem)
        {
            if (treeViewItem is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem));
            }

            if (treeViewItem.ContextMenu is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem.ContextMenu));
            }

            AddExpandContextMenu(treeViewItem);

            AddCollapseContextMenu(treeViewItem);
        }

        public static void AddExpandContextMenu(TreeViewItem treeViewItem)
        {
            if (treeViewItem is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem));
            }

            if (treeViewItem.ContextMenu is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem.ContextMenu));
            }

            var expand = new MenuItem
            {
                Header = "Expand"
            };

            // The lambda captures this item, so the entry acts on the subtree where it was added,
            // not on whichever item is selected.
            expand.Click += (sender, e) =>
            {
                ExpandTreeViewItems(treeViewItem, true);
            };

            treeViewItem.ContextMenu.Items.Add(expand);
        }

        public static void AddCollapseContextMenu(TreeViewItem treeViewItem)
        {
            if (treeViewItem is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem));
            }

            if (treeViewItem.ContextMenu is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem.ContextMenu));
            }

            var collapse = new MenuItem
            {
                Header = "Collapse"
            };

            collapse.Click += (sender, e) =>
            {
                ExpandTreeViewItems(treeViewItem, false);
            };

            treeViewItem.ContextMenu.Items.Add(collapse);
        }

        /// <summary>
        /// Applies the single-item overload to each element in turn. A null element throws there,
        /// after the earlier elements have already changed.
        /// </summary>
        public static void ExpandTreeViewItems(IEnumerable<TreeViewItem> treeViewItems, bool isExpanded)
        {
            foreach (var treeViewItem in treeViewItems)
            {
                ExpandTreeViewItems(treeViewItem, isExpanded);
            }
        }

        public static void ExpandTreeViewItems(TreeViewItem treeViewItem, bool isExpanded)
        {
            if (treeViewItem is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem));
            }

            treeViewItem.IsExpanded = isExpanded;

            // Only TreeViewItem children are visited, and the recursion goes only into children
            // that have items of their own.
            foreach (var item in treeViewItem.Items.OfType<TreeViewItem>())
            {
                item.IsExpanded = false;
                if (item.HasItems)
                {
                    ExpandTreeViewItems(item, isExpanded);
                }
            }
        }

        /// <summary>
        /// Yields the item itself when it is a T, then its descendants depth-first in item order.
        /// Because this is an iterator, the null check runs when enumeration starts, not when the
        /// method is called. Nodes that are not T are still searched below, but a non-TreeViewItem
        /// entry ends that branch.
        /// </summary>
        public static IEnumerable<T> GetItemsRecursive<T>(TreeViewItem treeViewItem) where T : TreeViewItem
        {
            if (treeViewItem is null)
            {
                throw new ArgumentNullException(nameof(treeViewItem));
            }

            if (treeViewItem is T typedItem)
            {
                yield return typedItem;
            }
            foreach (var item in treeViewItem.Items.OfType<TreeViewItem>())
            {
                foreach (var descendant in GetItemsRecursive<T>(item))
                {
                    yield return descendant;
                }
            }
        }
    }
}
