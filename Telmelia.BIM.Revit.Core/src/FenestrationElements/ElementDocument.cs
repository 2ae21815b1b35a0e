/*
 * Immutable record of a source document: its unique id, its project information and its levels.
 * The project and the level list must be non-null. Any Guid is accepted, and the list reference is
 * stored as passed.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    public sealed class ElementDocument
    {
        public Guid UniqueId { get; }
        
        public ElementProject ElementProject { get; }

        public IReadOnlyList<ElementLevel> Levels { get; }

        public ElementDocument(Guid uniqueId, ElementProject elementProject, IReadOnlyList<ElementLevel> levels)
        {
            UniqueId = uniqueId;
            ElementProject = elementProject ?? throw new ArgumentNullException(nameof(elementProject));
            Levels = levels ?? throw new ArgumentNullException(nameof(levels));
        }
    }
}
