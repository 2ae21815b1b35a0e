/*
 * Builds an article key from a suite's series and a list of section blocks. The material part is
 * the first three characters of the series, upper-cased. The blocks part is the block names joined
 * by " + ".
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.LogiKal;

public static class ArticleKeyFactory
{
    public static LogiKalArticleKey CreateArticleKey(Suite suite, IReadOnlyList<Block> sectionBlocks)
    {
        if (suite == null)
        {
            throw new ArgumentNullException(nameof(suite));
        }

        if (sectionBlocks == null)
        {
            throw new ArgumentNullException(nameof(sectionBlocks));
        }

        string seriesNumber = suite.SuiteDefinition.Series.Original;
        string seriesMaterialKey = string.Empty;
        // A null or empty series, or one shorter than three characters, gives an empty material
        // part; "abcdef" would give "ABC".
        if (!string.IsNullOrEmpty(seriesNumber) && seriesNumber.Length >= 3)
        {
            seriesMaterialKey = seriesNumber[..3].ToUpperInvariant();
        }

        string sectionBlocksKey = string.Empty;
        // An empty list leaves the blocks part empty; blocks named A and B give "A + B".
        if (sectionBlocks.Count > 0)
        {
            sectionBlocksKey = string.Join(" + ", sectionBlocks.Select(sectionBlock => $"{sectionBlock.Name}").Select(key => key));
        }

        return new LogiKalArticleKey(seriesMaterialKey, sectionBlocksKey);
    }
}
