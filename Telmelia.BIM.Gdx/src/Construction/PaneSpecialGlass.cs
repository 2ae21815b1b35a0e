namespace Telmelia.BIM.Shared.NonUi.Commands
{
    /// <summary>
    /// The special glass types a pane can be (see <c>Glass.InnerSpecialGlassName</c> and
    /// <c>Glass.OuterSpecialGlassName</c>, which hold one of these names or an empty string).
    /// The code holds the names only as text read from and written to the legacy XML, so no
    /// names are listed here.
    /// </summary>
    public enum PaneSpecialGlass
    {
    }
}
