/*
 * A BaseArticle extended with a LogiKal profile article type and a color group. The color group
 * must not be null.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class ProfileArticle : BaseArticle
{
    /// <summary>
    /// The five shared values pass to the base unchanged. Only elementColor is checked here, while
    /// profileArticleType is stored as given.
    /// </summary>
    public ProfileArticle(string supplierKey, string supplier, string articleKey, string articleDescription, int quantity, LogiKalProfileArticleType profileArticleType, ElementColorGroup elementColor) : base(supplierKey, supplier, articleKey, articleDescription, quantity)
    {
        ProfileArticleType = profileArticleType;
        ElementColor = elementColor ?? throw new ArgumentNullException(nameof(elementColor));
    }

    public LogiKalProfileArticleType ProfileArticleType { get; }

    public ElementColorGroup ElementColor { get; }
}
