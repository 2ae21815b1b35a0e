/*
 * Groups the fillings and profile articles of one insertion into two lists.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class Insertion
{
    public List<Filling> Fillings { get; } = new();

    public List<ProfileArticle> ProfileArticles { get; } = new();
}
