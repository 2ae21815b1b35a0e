/*
 * Code-behind for the information window; beyond loading its XAML, it only adjusts the native
 * window once that window exists.
 */
using System;
using System.Windows;

using Telmelia.BIM.Shared.MVVM.Controller;

namespace Telmelia.BIM.Shared.Dialogs.Views
{
    public partial class InfoDialogView : Window
    {
        public InfoDialogView()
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

            // Base is called last so SourceInitialized handlers see the window already adjusted.
            base.OnSourceInitialized(e);
        }
    }
}
