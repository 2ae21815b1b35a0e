using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telmelia.BIM.Shared.MVVM.Bindings
{
    /// <summary>
    /// Represents an extension to work with resources using binding expressions.
    /// </summary>
    /// <seealso cref="MarkupExtension"/>
    [ComVisible(false)]
    public sealed class BindingResourceExtension : StaticResourceExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BindingResourceExtension"/> class.
        /// </summary>
        public BindingResourceExtension() { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BindingResourceExtension"/> class.
        /// </summary>
        /// <param name="resourceKey">An object which identifies the resource.</param>
        public BindingResourceExtension(object resourceKey) : base(resourceKey) { }

        /// <see cref="BindingResourceExtension.ProvideValue(IServiceProvider)"/>
        /// <exception cref="ArgumentException"><paramref name="serviceProvider"/> is not a <see cref="BindingBase"/> object.</exception>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The resource looked up by key must itself be a binding; that binding is then
            // evaluated in the target's context instead of being returned as an object.
            if (base.ProvideValue(serviceProvider) is BindingBase bindingBase)
            {
                return bindingBase.ProvideValue(serviceProvider);
            }

            // Any resource that is not a binding, including a missing one, ends here.
            throw new ArgumentException(nameof(serviceProvider));
        }
    }
}
