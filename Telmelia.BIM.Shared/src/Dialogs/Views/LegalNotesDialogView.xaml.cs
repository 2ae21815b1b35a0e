/*
 * Code-behind for the legal-notes window; it loads its XAML and, once the native window exists,
 * adjusts it before base handling.
 */
using System;
using System.Windows;

using Telmelia.BIM.Shared.MVVM.Controller;

namespace Telmelia.BIM.Shared.Dialogs.Views
{
    public partial class LegalNotesDialogView : Window
    {
        public LegalNotesDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// See http://msdn.microsoft.com/en-us/library/system.windows.window.sourceinitialized.aspx
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // No maximize or minimize button
            WindowHelper windowHelper = new WindowHelper(this);
            windowHelper.DisableMinimizeMaximize();

            // Called after the adjustment so SourceInitialized handlers see the final window.
            base.OnSourceInitialized(e);
        }
    }
}
