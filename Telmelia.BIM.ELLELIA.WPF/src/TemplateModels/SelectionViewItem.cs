/*
 * Bindable tile state for a selection view: content, name, tooltip, visibility, a lock flag, an
 * image stream and a select command. Every setter raises PropertyChanged, even when the value is
 * unchanged. The item owns its image stream: replacing the stream disposes the previous one, and
 * Dispose releases the current one. A stream handed to it should therefore not be used elsewhere
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF.Properties;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class SelectionViewItem : NotifyingObject, IDisposable
    {
        private object? _content;
        private string? _name;
        private string? _toolTip;
        /// <summary>
        /// The bool fields default to false, so items start hidden and unlocked.
        /// </summary>
        private bool _isVisible;
        private bool _isLocked;
        private Stream? _imageStream;

        /// <summary>
        /// Converted once from the Lock resource and shared by all items.
        /// </summary>
        public static ImageSource LockImagePath { get; } = ConvertToBitmapSource(Resources.Lock);

        public object? Content
        {
            get => _content;
            set
            {
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        public string? Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string? ToolTip
        {
            get => _toolTip;
            set
            {
                _toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        private static BitmapSource ConvertToBitmapSource(Bitmap bitmap)
        {
            // The source rectangle and the size options both span the full bitmap, so the image
            // keeps its original pixel size.
            var rectangle = new System.Windows.Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var bitmapSizeOptions =
                BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height);

            return Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, rectangle, bitmapSizeOptions);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                OnPropertyChanged(nameof(IsLocked));
            }
        }

        public Stream? ImageStream
        {
            get => _imageStream;
            set
            {
                // The old stream is disposed before the new value is stored. The item owns
                // whichever stream it currently holds.
                _imageStream?.Dispose();
                _imageStream = value;
                OnPropertyChanged(nameof(ImageStream));
            }
        }

        public void Dispose()
        {
            // Clearing the field makes a second Dispose call do nothing. Bindings are not notified
            // of this change.
            _imageStream?.Dispose();
            _imageStream = null;
        }

        public RelayCommand SelectCommand { get; } = new RelayCommand();
    }
}
