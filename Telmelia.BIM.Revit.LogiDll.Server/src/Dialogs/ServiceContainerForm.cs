/*
 * Modal-style wait dialog with a marquee progress bar and the Api path being connected to. The
 * user cannot close it: closing is cancelled until the caller sets CanClose. Title and path are
 * required at construction and are applied in Load. On Windows it pulls itself to the foreground
 * whenever it becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.LogiDll.Server.Dialogs
{
    public class ServiceContainerForm : Form
    {
        private readonly string _apiPath;
        private readonly string _title;

        private IContainer components;
        private Label lblStateText;
        private ProgressBar pbWaitForAPI;
        private Label lblPath;
        private Panel pnWaitForAPI;

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hWnd);

        public ServiceContainerForm(string apiPath, string title)
        {
            _apiPath = apiPath ?? throw new ArgumentNullException(nameof(apiPath));
            _title = title ?? throw new ArgumentNullException(nameof(title));
            InitializeComponent();
        }

        /// <summary>
        /// Must be set to true before calling Close, otherwise the FormClosing handler cancels the
        /// close.
        /// </summary>
        public bool CanClose { get; set; }

        private void ServiceContainerForm_Load(object sender, EventArgs e)
        {
            Text = _title;
            lblStateText.Text = TranslationSingleton.Instance.Tx("Verbindungsaufbau zum Produkt im Pfad:", 1000, 320, Array.Empty<string>());
            lblPath.Text = _apiPath;
        }

        /// <summary>
        /// Cancels every close request, from code or from the system, while CanClose is false.
        /// </summary>
        private void ServiceContainerForm_FormClosing(object sender, FormClosingEventArgs closingEventArgs)
        {
            if (!CanClose)
            {
                closingEventArgs.Cancel = true;
            }
        }

        private void ServiceContainerForm_VisibleChanged(object sender, EventArgs e)
        {
            // User32 is there on Windows only; elsewhere (Mono) the dialog shows without it.
            if (Visible && System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
            {
                // The handle is narrowed to int to match the imported signature.
                SetForegroundWindow(Handle.ToInt32());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three controls dock Top. The one added last, lblStateText, docks topmost, then
        /// lblPath, then the progress panel, which gives the label-path-bar order.
        /// </summary>
        private void InitializeComponent()
        {
            lblStateText = new Label();
            pbWaitForAPI = new ProgressBar();
            lblPath = new Label();
            pnWaitForAPI = new Panel();
            pnWaitForAPI.SuspendLayout();
            SuspendLayout();
            // 
            // lblStateText
            // 
            lblStateText.AutoSize = true;
            lblStateText.Dock = DockStyle.Top;
            lblStateText.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStateText.Location = new Point(0, 0);
            lblStateText.Name = "lblStateText";
            lblStateText.Padding = new Padding(7, 6, 7, 0);
            lblStateText.Size = new Size(85, 19);
            lblStateText.TabIndex = 0;
            lblStateText.Text = "{lblStateText}";
            // 
            // pbWaitForAPI
            // 
            pbWaitForAPI.Dock = DockStyle.Top;
            pbWaitForAPI.Location = new Point(8, 8);
            pbWaitForAPI.Name = "pbWaitForAPI";
            pbWaitForAPI.Size = new Size(464, 23);
            pbWaitForAPI.Style = ProgressBarStyle.Marquee;
            pbWaitForAPI.TabIndex = 1;
            // 
            // lblPath
            // 
            lblPath.AutoSize = true;
            lblPath.Dock = DockStyle.Top;
            lblPath.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblPath.Location = new Point(0, 19);
            lblPath.Name = "lblPath";
            lblPath.Padding = new Padding(7, 6, 7, 0);
            lblPath.Size = new Size(61, 19);
            lblPath.TabIndex = 2;
            lblPath.Text = "{lblPath}";
            // 
            // pnWaitForAPI
            // 
            pnWaitForAPI.AutoSize = true;
            pnWaitForAPI.Controls.Add(pbWaitForAPI);
            pnWaitForAPI.Dock = DockStyle.Top;
            pnWaitForAPI.Location = new Point(0, 38);
            pnWaitForAPI.Margin = new Padding(2);
            pnWaitForAPI.Name = "pnWaitForAPI";
            pnWaitForAPI.Padding = new Padding(8, 8, 8, 5);
            pnWaitForAPI.Size = new Size(480, 36);
            pnWaitForAPI.TabIndex = 3;
            // 
            // ServiceContainerForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(480, 79);
            ControlBox = false;
            Controls.Add(pnWaitForAPI);
            Controls.Add(lblPath);
            Controls.Add(lblStateText);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ServiceContainerForm";
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "{ServiceContainerForm}";
            FormClosing += ServiceContainerForm_FormClosing;
            Load += ServiceContainerForm_Load;
            VisibleChanged += ServiceContainerForm_VisibleChanged;
            pnWaitForAPI.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
