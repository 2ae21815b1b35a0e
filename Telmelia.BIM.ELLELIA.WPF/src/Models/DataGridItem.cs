/*
 * Immutable grid row made of a header, a text and an optional tag. Empty is one shared instance
 * whose header and text are both empty strings and whose tag is null.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models
{
    public sealed record DataGridItem(string Header, string Text, object? Tag = null)
    {
        public static DataGridItem Empty { get; } =
            new DataGridItem(string.Empty, string.Empty);

        public object? Tag { get; init; } = Tag;

        /// <summary>
        /// A null header or text throws here, so both strings are never null. Tag may stay null.
        /// </summary>
        public string Header { get; } = Header ?? throw new ArgumentNullException(nameof(Header));

        public string Text { get; } = Text ?? throw new ArgumentNullException(nameof(Text));
    }
}
