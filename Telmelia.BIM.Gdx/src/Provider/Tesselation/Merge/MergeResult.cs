namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
    public struct MergeResult
    {
        /// <summary>
        /// Maps each original vertex index to its index after merging duplicates.
        /// </summary>
        public int[] NewIndices;
        public int UniqueCount; // how many vertices the mesh has after the merge
    }
}
