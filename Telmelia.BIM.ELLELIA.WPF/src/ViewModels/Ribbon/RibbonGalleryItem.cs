using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    /// <summary>
    /// Kapselt ein Element einer RibbonGallery.
    /// </summary>
    public sealed class RibbonGalleryItem<T>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public RibbonGalleryItem(TranslatedText caption,
                                    TranslatedText description,
                                    TooltipViewModel toolTip,
                                    T data,
                                    System.Windows.Media.ImageSource? image = null,
                                    bool isVisibleDefault = true,
                                    bool isEnabledDefault = true)
        {
            // Caption, description and tooltip are required and throw ArgumentNullException when
            // null, so bindings to them never see null.
            Caption = caption ?? throw new System.ArgumentNullException(nameof(caption));
            Description = description ?? throw new System.ArgumentNullException(nameof(description));
            ToolTip = toolTip ?? throw new System.ArgumentNullException(nameof(toolTip));
            // Data is stored as passed, with no null check, so a null payload is possible when T
            // allows it.
            Data = data;
            Image = image;
            // Visibility and enablement are wrapped in observable holders, so they can be toggled
            // after construction while the item's other values stay fixed.
            IsVisible = new ObservableObject<bool>(isVisibleDefault);
            IsEnabled = new ObservableObject<bool>(isEnabledDefault);
        }

        /// <summary>
        /// Der im UI angezeigte String
        /// </summary>
        public TranslatedText Caption { get; }

        /// <summary>
        /// Der im UI angezeigte String
        /// </summary>
        public TranslatedText Description { get; }

        /// <summary>
        /// Der Tooltip
        /// </summary>
        public TooltipViewModel ToolTip { get; }

        /// <summary>
        /// Angehängte Daten
        /// </summary>
        public T Data { get; }

        /// <summary>
        /// Das anzuzeigende Bild
        /// </summary>
        public System.Windows.Media.ImageSource? Image { get; }

        /// <summary>
        /// Gibt an, ob das Item in der Galery angezeigt werden soll
        /// </summary>
        public ObservableObject<bool> IsVisible { get; }

        /// <summary>
        /// Gibt an, ob das Item im Gallery aktiv ist
        /// </summary>
        public ObservableObject<bool> IsEnabled { get; }
    }
}
