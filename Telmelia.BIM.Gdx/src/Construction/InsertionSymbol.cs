/*
 * Holds the styled paths drawn for an insertion symbol node. Paths starts as one shared empty
 * array and its setter throws on null, so readers never see null.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Node payload for insertion symbol (visualization of 'front' and 'back')
    /// </summary>
    public sealed class InsertionSymbol : NodePayload
    {
        public static readonly IReadOnlyList<InsertionSymbolPath> EmptyPathList = Array.Empty<InsertionSymbolPath>();

        public IReadOnlyList<InsertionSymbolPath> Paths
        {
            get => _paths;
            set => _paths = value ?? throw new ArgumentNullException(nameof(Paths));
        }
        private IReadOnlyList<InsertionSymbolPath> _paths = EmptyPathList;
    }
}
