using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telmelia.BIM.Shared.MVVM.Bindings
{
    /// <summary>
    /// Represents a binding that returns a fallback value when in design mode.
    /// </summary>
    /// <seealso cref="System.Windows.Markup.MarkupExtension" />
    public sealed class FallbackBinding : MarkupExtension
    {
        /// <summary>
        /// The <see cref="Binding"/>, which is returned by this extenion.
        /// </summary>
        private readonly Binding _binding;

        /// <summary>
        /// Identifies whether the current component is in design mode.
        /// </summary>
        private readonly Lazy<bool> _designMode = new Lazy<bool>(() => DesignerProperties.GetIsInDesignMode(new DependencyObject()));
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FallbackBinding"/> class.
        /// </summary>
        public FallbackBinding()
        {
            // An empty path binds to the whole DataContext.
            _binding = new Binding();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FallbackBinding"/> class.
        /// </summary>
        public FallbackBinding(string path)
        {
            _binding = new Binding(path);
        }

        #region Binding overrides
        
        /// <see cref="Binding.Path"/>
        public PropertyPath Path
        {
            get => _binding.Path;
            set => _binding.Path = value;
        }

        /// <see cref="Binding.Mode"/>
        public BindingMode Mode
        {
            get => _binding.Mode;
            set => _binding.Mode = value;
        }
        
        /// <see cref="Binding.RelativeSource"/>
        public RelativeSource RelativeSource
        {
            get => _binding.RelativeSource;
            set => _binding.RelativeSource = value;
        }

        /// <see cref="Binding.ElementName"/>
        public string ElementName
        {
            get => _binding.ElementName;
            set => _binding.ElementName = value;
        }

        /// <see cref="Binding.Converter"/>
        public IValueConverter Converter
        {
            get => _binding.Converter;
            set => _binding.Converter = value;
        }
        
        #endregion

        /// <summary>
        /// The value which is returned if <see cref="_designMode"/> is <c>true</c>.
        /// </summary>
        public object DesignValue { get; set; }

        /// <see cref="MarkupExtension.ProvideValue(IServiceProvider)"/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // In the designer the binding is not evaluated and DesignValue is returned, which may
            // be null if unset; at run time DesignValue is ignored.
            return !_designMode.Value ? _binding.ProvideValue(serviceProvider) : DesignValue;
        }
    }
}
