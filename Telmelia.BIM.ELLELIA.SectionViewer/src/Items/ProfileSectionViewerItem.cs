/*
 * Tree node for a profile block, labelled "Name (Description)" with both parts trimmed, or
 * "<None>" when built without a block.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.SectionViewer.Controller;
using System;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class ProfileSectionViewerItem : TreeViewItem
    {
        public ProfileSectionViewerItem(Block block)
        {
            if (block is null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            Header = block.Name.Trim() + " (" + block.Description.Trim() + ")";
            SetItem();
        }

        public ProfileSectionViewerItem()
        {
            Header = "<None>";
            SetItem();
        }

        private void SetItem()
        {
            // A fresh menu must be assigned first because AddDefaultContextMenu throws when
            // ContextMenu is null. This node gets only Expand and Collapse.
            ContextMenu = new ContextMenu();

            TreeViewItemController.AddDefaultContextMenu(this);
        }
    }
}
