/*
 * Backs the preview card of one synchronization item. It holds the image and its size, the detail
 * rows, a placement button, a warning icon, a context menu and a selection state. The effective
 * selection is Selectable AND Selected. Both setters compare that value before and after the
 * change, raise PropertyChanged for both properties, and fire OnSelectionChanged only when the
 * effective value flips. Row labels and button texts are fetched through TranslationSingleton
 * once, when the object is created.
 */
using System.Windows.Media;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class PreviewViewModel : NotifyingObject
    {
        /// <summary>
        /// Starting value for both PreviewImageWidth and PreviewImageHeight, so the image is 85 by
        /// 85 until a caller changes it.
        /// </summary>
        private const int DefaultPreviewImageSize = 85;

        private bool _selectable = true;
        /// <summary>
        /// Raw user choice, only read through IsSelected. It can stay true while Selectable is
        /// false.
        /// </summary>
        private bool _selected = true;

        private ImageSource _previewImage = null;
        private int _previewImageWidth = DefaultPreviewImageSize;
        private int _previewImageHeight = DefaultPreviewImageSize;

        /// <summary>
        /// Carries the old and new effective selection. The two values are never equal.
        /// </summary>
        public event ObjectInterchangedDelegate<bool> OnSelectionChanged;

        public bool Selectable
        {
            get
            {
                return _selectable;
            }

            set
            {
                // Example: with Selected true, setting Selectable to false changes the effective
                // value from true to false and fires the event. Setting it back to true restores
                // true and fires again.
                var oldValue = IsSelected();

                _selectable = value;

                var newValue = IsSelected();

                SelectionChanged(oldValue, newValue);
            }
        }

        public bool Selected
        {
            get
            {
                return IsSelected();
            }

            set
            {
                // While Selectable is false, this setter only changes the stored flag. The
                // effective value stays false and no event fires, but the stored choice comes back
                // once Selectable is true.
                var oldValue = IsSelected();

                _selected = value;

                var newValue = IsSelected();

                SelectionChanged(oldValue, newValue);
            }
        }

        public ImageSource PreviewImage
        {
            get
            {
                return _previewImage;
            }
            set
            {
                _previewImage = value;
                base.OnPropertyChanged(nameof(PreviewImage));
            }
        }

        public PreviewViewRowViewModel ElevationName { get; } =
            new PreviewViewRowViewModel($"{TranslationSingleton.Instance.Tx("Position:", 1000, 366) /* Text _ ID17 */}");

        public PreviewViewRowViewModel System { get; } =
            new PreviewViewRowViewModel($"{TranslationSingleton.Instance.Tx("System:", 1000, 367) /* Text _ ID18 */}");

        public PreviewViewRowViewModel Height { get; } =
            new PreviewViewRowViewModel($"{TranslationSingleton.Instance.Tx("Höhe:", 1000, 368) /* Text _ ID19 */}");

        public PreviewViewRowViewModel Width { get; } =
            new PreviewViewRowViewModel($"{TranslationSingleton.Instance.Tx("Breite:", 1000, 369) /* Text _ ID20 */}");

        public PreviewViewRowViewModel UValue { get; } =
            new PreviewViewRowViewModel($"{TranslationSingleton.Instance.Tx("U-Wert:", 1000, 370) /* Text _ ID21 */}");

        public ButtonViewModel PlacementData { get; } =
            new ButtonViewModel(TranslationSingleton.Instance.Tx("Platzieren", 1000, 371 /* Text _ ID10 */),
                                TranslationSingleton.Instance.Tx("Weitere Familieninstanzen platzieren", 1000, 372 /* Text _ ID11 */),
                                null);

        public ObservableCollectionRange<ContextMenuItem> MenuItems { get; } =
            [];

        public WarningImageViewModel WarningImage { get; } =
            new WarningImageViewModel();

        public int PreviewImageWidth
        {
            get
            {
                return _previewImageWidth;
            }
            set
            {
                _previewImageWidth = value;
                base.OnPropertyChanged(nameof(PreviewImageWidth));
            }
        }

        public int PreviewImageHeight
        {
            get
            {
                return _previewImageHeight;
            }
            set
            {
                _previewImageHeight = value;
                base.OnPropertyChanged(nameof(PreviewImageHeight));
            }
        }

        private bool IsSelected() => _selected && _selectable;

        private void SelectionChanged(bool oldValue, bool newValue)
        {
            // Both names are raised on every call, because either flag changes what Selected
            // reads.
            base.OnPropertyChanged(nameof(Selectable));
            base.OnPropertyChanged(nameof(Selected));

            if (oldValue != newValue)
            {
                OnSelectionChanged?.Invoke(this, new ObjectInterchangedArguments<bool>(oldValue, newValue));
            }
        }
    }
}
