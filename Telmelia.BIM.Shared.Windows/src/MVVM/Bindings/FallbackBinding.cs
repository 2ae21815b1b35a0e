using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telmelia.BIM.Shared.Windows.MVVM.Bindings
{
    /// <summary>
    ///     Represents the fallback binding.
    /// </summary>
    public sealed class FallbackBinding : MarkupExtension
    {
        /// <summary>
        ///     The property to determine whether it is the design mode or not.
        /// </summary>
        private readonly Lazy < Boolean > _designMode = new ( ( ) => DesignerProperties.GetIsInDesignMode ( new DependencyObject ( ) ) );

        /// <summary>
        ///     The property to the binding instance.
        /// </summary>
        private readonly Binding _binding;

        /// <summary>
        ///     Provides an instance of the <see cref="FallbackBinding" /> class.
        /// </summary>
        public FallbackBinding ( )
        {
            // Properties set from markup are forwarded to this single binding, so they must be set
            // before ProvideValue runs.
            this._binding = new Binding ( );
        }

        /// <summary>
        ///     Provides an instance of the <see cref="FallbackBinding" /> class.
        /// </summary>
        /// <param name="path"> Represents the path. </param>
        public FallbackBinding ( String path )
        {
            this._binding = new Binding ( path );
        }

        public PropertyPath Path
        {
            get => this._binding.Path;
            set => this._binding.Path = value;
        }

        public BindingMode Mode
        {
            get => this._binding.Mode;
            set => this._binding.Mode = value;
        }

        public RelativeSource RelativeSource
        {
            get => this._binding.RelativeSource;
            set => this._binding.RelativeSource = value;
        }

        public String ElementName
        {
            get => this._binding.ElementName;
            set => this._binding.ElementName = value;
        }

        public IValueConverter Converter
        {
            get => this._binding.Converter;
            set => this._binding.Converter = value;
        }

        /// <summary>
        /// Returned as-is in the designer; at run time it is ignored.
        /// </summary>
        public Object DesignValue { get; set; }

        public override Object ProvideValue ( IServiceProvider serviceProvider )
        {
            // Design mode is read once per instance through the lazy value, using a fresh
            // DependencyObject because no target is available yet.
            return this._designMode.Value ? this.DesignValue : this._binding.ProvideValue ( serviceProvider );
        }
    }
}
