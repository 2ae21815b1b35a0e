/*
 * Selectable profile entry of any type. It holds at least one description, a short text returned
 * by ToString, and its own section tooltip.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class ProfileSelectionItem<T>
    {
        private readonly string _shortDescription;
        /// <summary>
        /// May be null, unlike the descriptions and the short description, which the constructor
        /// requires.
        /// </summary>
        public T? Profile { get; }

        public IReadOnlyList<ProfileSelectionDescription> Descriptions { get; }

        /// <summary>
        /// Each item gets its own tooltip, created together with the item.
        /// </summary>
        public SimpleSectionToolTip ToolTip { get; } = new SimpleSectionToolTip();

        public ProfileSelectionItem(T? profile, IReadOnlyList<ProfileSelectionDescription> descriptions, string shortDescription)
        {
            if (descriptions is null)
            {
                throw new ArgumentNullException(nameof(descriptions));
            }
            // An empty list is rejected as well as null, so at construction Descriptions holds at
            // least one entry.
            if (descriptions.Count == 0)
            {
                throw new ArgumentException($"Value cannot be an empty collection.", nameof(descriptions));
            }

            Profile = profile;
            Descriptions = descriptions;
            _shortDescription = shortDescription ?? throw new ArgumentNullException(nameof(shortDescription));
        }

        public override string ToString()
        {
            return _shortDescription;
        }
    }
}
