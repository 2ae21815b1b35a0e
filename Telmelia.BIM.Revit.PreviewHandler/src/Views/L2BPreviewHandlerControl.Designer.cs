namespace Telmelia.BIM.Revit.PreviewHandler.Views;

partial class L2BPreviewHandlerControl
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        flpCards = new System.Windows.Forms.FlowLayoutPanel();
        SuspendLayout();
        // 
        // flpCards
        // 
        flpCards.AutoScroll = true;
        flpCards.Dock = System.Windows.Forms.DockStyle.Fill;
        flpCards.Location = new System.Drawing.Point(0, 0);
        flpCards.Name = "flpCards";
        flpCards.Padding = new System.Windows.Forms.Padding(5);
        flpCards.Size = new System.Drawing.Size(300, 500);
        flpCards.TabIndex = 0;
        // 
        // L2BPreviewHandlerControl
        // 
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        Controls.Add(flpCards);
        Name = "L2BPreviewHandlerControl";
        Size = new System.Drawing.Size(300, 500);
        Resize += L2BPreviewHandlerControl_Resize;
        ResumeLayout(false);
    }

    private System.Windows.Forms.FlowLayoutPanel flpCards;

    #endregion
}
