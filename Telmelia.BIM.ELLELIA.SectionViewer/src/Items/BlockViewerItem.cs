/*
 * Immutable record of one block for display. It carries nullable numeric block and block-reference
 * ids alongside their text forms, plus the name, description, profile usage type, side and the
 * block's elements. All values are set once in the constructor and exposed through get-only
 * properties.
 */
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class BlockViewerItem
    {
        public int? BlockId { get; }

        public string BlockIdText { get; }

        public int? BlockRefId { get; }

        public string BlockRefIdText { get; }

        public string Name { get; }

        public string Description { get; }

        public string ProfileUsageType { get; }

        public string Side { get; }

        public IReadOnlyList<BlockElement> Elements { get; }

        /// <summary>
        /// The numeric ids may be null, but every string and the element list must be non-null.
        /// Each null one throws ArgumentNullException naming that parameter, so the text properties
        /// can be shown without null checks.
        /// </summary>
        public BlockViewerItem(int? blockId,
                               string blockIdText,
                               int? blockRefId,
                               string blockRefIdText,
                               string name,
                               string description,
                               string profileUsageType,
                               string side,
                               IReadOnlyList<BlockElement> elements)
        {
            BlockId = blockId;
            BlockIdText = blockIdText ?? throw new ArgumentNullException(nameof(blockIdText));

            BlockRefId = blockRefId;
            BlockRefIdText = blockRefIdText ?? throw new ArgumentNullException(nameof(blockRefIdText));

            Name = name ?? throw new ArgumentNullException(nameof(name));
            Description = description ?? throw new ArgumentNullException(nameof(description));
            ProfileUsageType = profileUsageType ?? throw new ArgumentNullException(nameof(profileUsageType));
            Side = side ?? throw new ArgumentNullException(nameof(side));
            Elements = elements ?? throw new ArgumentNullException(nameof(elements));
        }
    }
}
