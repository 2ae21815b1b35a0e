namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements
{
    /// <summary>
    /// Represents the category of a <see cref="RenderElement"/>.
    /// </summary>
    public enum RenderElementCategory
    {
        /// <summary>
        /// Contains all window elements.
        /// </summary>
        WindowElement,

        /// <summary>
        /// Contains all measuring elements.
        /// </summary>
        MeasureElement,

        /// <summary>
        /// Contains all debug elements.
        /// </summary>
        DebugElement,

        /// <summary>
        /// Contains all sections as <see cref="RenderElementCategory"/>.
        /// </summary>
        SectionElement,

        /// <summary>
        /// Contains all rendering element that restrict drawing between bounds.
        /// </summary>
        RestrictionElement,

        /// <summary>
        /// Contains all wall section rendering elements.
        /// </summary>
        WallSectionElement
    }
}
