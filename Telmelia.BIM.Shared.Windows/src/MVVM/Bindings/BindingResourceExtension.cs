using JetBrains.Annotations;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Bindings
{
    /// <summary>
    ///     Represents the binding resource extension.
    /// </summary>
    [ComVisible ( false )]
    public sealed class BindingResourceExtension : StaticResourceExtension
    {
        /// <summary>
        ///     Provides an instance of the <see cref="BindingResourceExtension" /> class.
        /// </summary>
        public BindingResourceExtension ( )
        {
            // Nothing to do at the moment.
        }

        /// <summary>
        ///     Provides an instance of the <see cref="BindingResourceExtension" /> class.
        /// </summary>
        /// <param name="resourceKey"> Represents the resource key name. </param>
        public BindingResourceExtension ( Object resourceKey )
            : base ( resourceKey )
        {
            // Nothing to do at the moment.
        }

        /// <summary>
        ///     Returns the binding value from a resource, using the specified service.
        /// </summary>
        /// <param name="serviceProvider">
        ///     Represents the service provider.
        ///     <remarks> Given implementations should check for type. </remarks>
        /// </param>
        /// <returns> The <see cref="BindingBase" /> resource. </returns>
        /// <exception cref="ArgumentException"> Thrown when the resource is not a binding. </exception>
        [NotNull]
        public override Object ProvideValue ( IServiceProvider serviceProvider )
        {
            // The base lookup resolves the static resource, which must be a BindingBase.
            if ( base.ProvideValue ( serviceProvider ) is BindingBase result )
            {
                // The stored binding is evaluated against the current target, so one resource can
                // be reused by many targets.
                return result.ProvideValue ( serviceProvider );
            }

            // Any resource that is not a binding fails here at load time.
            throw new ArgumentException ( nameof ( serviceProvider ) );
        }
    }
}
