/*
 * Base for objects that announce property changes. The compiler supplies the calling member's
 * name, and an explicit null name throws.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telmelia.BIM.Shared.MVVM
{
    public abstract class NotifyingObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
