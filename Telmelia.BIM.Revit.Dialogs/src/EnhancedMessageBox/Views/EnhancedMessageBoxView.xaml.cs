/*
 * Code-behind for the message box window, which disables minimize and maximize in
 * OnSourceInitialized before calling the base.
 */
using System;
using System.Windows;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox.Views
{
    public partial class EnhancedMessageBoxView
    {
        public EnhancedMessageBoxView()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            var windowHelper = new WindowHelper(this);
            windowHelper.DisableMinimizeMaximize();

            base.OnSourceInitialized(e);
        }
    }
}
