using Telmelia.BIM.Shared.Windows.MVVM;
using System;
using System.Windows;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Views
{
    /// <summary>
    ///     Interaction logic for the info dialog view.
    /// </summary>
    public partial class InfoDialogView : Window
    {
        /// <summary>
        ///     Constructs an instance of the <see cref="InfoDialogView" /> class.
        /// </summary>
        public InfoDialogView ( )
        {
            InitializeComponent ( );
        }

        /// <summary>
        ///     Overrides a default implementation of source initialization
        /// </summary>
        /// <param name="e"> Represents a component. </param>
        protected override void OnSourceInitialized ( EventArgs e )
        {
            // The window handle exists only from this point on, so the minimize and maximize
            // buttons are removed here, before the base handler raises SourceInitialized.
            new WindowHelper ( this ).DisableMinimizeMaximize ( );
            base.OnSourceInitialized ( e );
        }
    }
}
