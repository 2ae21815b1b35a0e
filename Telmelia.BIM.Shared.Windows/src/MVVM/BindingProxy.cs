using System.Windows;

namespace Telmelia.BIM.Shared.Windows.MVVM
{
    /// <summary>
    /// Proxy to access the datacontext that is outside the visual tree, for example in Columns.
    /// </summary>
    public abstract class BindingProxy<T> : Freezable
    {
        /// <summary>
        /// This is abstract because Freezable requires subclasses to implement CreateInstanceCore.
        /// Each closed T registers its own ProxyData property, defaulting to default(T).
        /// </summary>
        protected BindingProxy()
            : base()
        {
        }

        public T ProxyData
        {
            get => (T)this.GetValue(ProxyDataProperty);
            set => this.SetValue(ProxyDataProperty, value);
        }

        public static readonly DependencyProperty ProxyDataProperty = DependencyProperty.Register(
            name: nameof(ProxyData),
            propertyType: typeof(T),
            ownerType: typeof(BindingProxy<T>),
            typeMetadata: new PropertyMetadata(default(T)));
    }
}
