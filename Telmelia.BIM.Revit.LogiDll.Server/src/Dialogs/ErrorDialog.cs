/*
 * Modal error box that shows a caller-supplied message and keeps the exception's stack trace in a
 * read-only details box, which starts hidden and is toggled by a button. Each time the form's
 * visibility changes, the caption and OK text are translated again and the details box is
 * collapsed.
 */
using System;
using System.Windows.Forms;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.LogiDll.Server.Dialogs
{
    public partial class ErrorDialog : Form
    {
        public ErrorDialog(Exception exception, string errorDialogText)
        {
            if(exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            InitializeComponent();
            this.txtErrorMessage.Text = errorDialogText ?? throw new ArgumentNullException("errorDialogText");
            this.txtDetails.Text = exception.StackTrace;
        }

        private void ShowErrorBox(bool showErrorBox)
        {
            if(showErrorBox)
            {
                this.txtDetails.Visible = true;
                this.btnDetail.Text = TranslationSingleton.Instance.Tx("Details verstecken");
            }
            else
            {
                this.txtDetails.Visible = false;
                this.btnDetail.Text = TranslationSingleton.Instance.Tx("Details anzeigen");
            }
        }

        /// <summary>
        /// This handler is wired to VisibleChanged, so showing the dialog always opens it with the
        /// details hidden and the toggle showing its "show" text.
        /// </summary>
        private void ErrorDialog_DetailShowHide(object sender, EventArgs e)
        {
            Text = TranslationSingleton.Instance.Tx("Error");
            btnOk.Text = TranslationSingleton.Instance.Tx("Ok");

            ShowErrorBox(false);
        }

        private void btnDetail_Click(object sender, EventArgs e)
        {
            // The current visibility of the details box is the only toggle state, so each click
            // flips between shown and hidden.
            ShowErrorBox(!txtDetails.Visible);
        }
    }
}
