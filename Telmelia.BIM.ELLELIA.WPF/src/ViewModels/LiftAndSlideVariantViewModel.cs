using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    /// <summary>
    /// A view model for lift-and-slide variants
    /// </summary>
    public sealed class LiftAndSlideVariantViewModel
    {
        #region properties

        /// <summary>
        /// Returns the instance of <see cref="LiftAndSlideVariantGroup"/>
        /// </summary>
        public LiftAndSlideVariantGroup LiftAndSlideVariantGroup
        {
            get;
        }

        /// <summary>
        /// Returns a list of information about profiles for the selection view
        /// </summary>
        public IReadOnlyList<ProfileInformationViewModel> ProfileInformation
        {
            get;
        }

        /// <summary>
        /// Returns the variant label text
        /// </summary>
        public string VariantLabelText
        {
            get;
        }

        /// <summary>
        /// Returns the renderer instance
        /// </summary>
        public SkiaRenderable Renderer
        {
            // Each variant owns its own renderer, so every entry in the list draws its
            // cross-section independently.
            get;
        } = new(2);

        /// <summary>
        /// Returns the translated text for profile (Profil)
        /// </summary>
        public TranslatedText ProfileLabelText
        {
            get;
        } = new(() => GlobalTranslation.Instance.Tx("Profil", 900, 852));

        /// <summary>
        /// Returns the translated text for description (Beschreibung)
        /// </summary>
        public TranslatedText DescriptionLabelText
        {
            get;
        } = new(() => GlobalTranslation.Instance.Tx("Beschreibung", 900, 853));

        /// <summary>
        /// Returns the translated text for width (Ansichtsbreite) 
        /// </summary>
        public TranslatedText WidthLabelText
        {
            get;
        } = new(() => GlobalTranslation.Instance.Tx("Ansichtsbreite", 900, 854));

        #endregion properties

        #region constructors

        /// <summary>
        /// Creates a new instance of the <see cref="LiftAndSlideVariantViewModel"/> class
        /// </summary>
        /// <param name="liftAndSlideVariantGroup">A lift-and-slide variant</param>
        /// <param name="profileInformation">List of additional profile informations</param>
        /// <param name="renderElements">The render elements to show</param>
        public LiftAndSlideVariantViewModel(LiftAndSlideVariantGroup liftAndSlideVariantGroup, IReadOnlyList<ProfileInformationViewModel> profileInformation, IReadOnlyList<RenderElement> renderElements)
        {
            // renderElements is checked first so that no renderer state is touched when arguments
            // are invalid.
            if (renderElements is null) { throw new ArgumentNullException(nameof(renderElements)); }

            LiftAndSlideVariantGroup = liftAndSlideVariantGroup ?? throw new ArgumentNullException(nameof(liftAndSlideVariantGroup));
            ProfileInformation = profileInformation ?? throw new ArgumentNullException(nameof(profileInformation));

            // Elements are set once here; the drawing is not rendered until the control reports a
            // size change.
            Renderer.SetRenderElements(renderElements);
            // Re-centring on every size change keeps the section fitted when the control is first
            // laid out and whenever it is resized. The handler keeps this instance reachable for
            // as long as the control lives.
            Renderer.Control.SizeChanged += (sender, args) => Render();

            // The label is the configuration name of the group, taken once at construction; later
            // changes to the name are not shown.
            VariantLabelText = LiftAndSlideVariantGroup.LiftAndSlideConfiguration.Name;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Renders the section into the renderer
        /// </summary>
        private void Render()
        {
            // Centring comes before drawing so the canvas uses the current control size.
            Renderer.CenterDrawing();
            Renderer.Control.RenderCanvas();
        }

        #endregion methods
    }
}
