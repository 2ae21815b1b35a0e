/*
 * Holds one value of type T in a dependency property on a Freezable, so a subclass declared as a
 * resource can carry a bound value; concrete subclasses must supply CreateInstanceCore, which
 * Freezable declares abstract.
 */
using System.Windows;

namespace Telmelia.BIM.Shared.MVVM
{
    public abstract class BindingProxy<T> : Freezable
    {
        public T ProxyData
        {
            get { return (T) GetValue(ProxyDataProperty); }
            set { SetValue(ProxyDataProperty, value); }
        }


        /// <summary>
        /// Each closed generic type registers its own ProxyData property, with default(T) as the
        /// starting value.
        /// </summary>
        public static readonly DependencyProperty ProxyDataProperty =
            DependencyProperty.Register(nameof(ProxyData), typeof(T), typeof(BindingProxy<T>),
                new PropertyMetadata(default(T)));
    }
}
