namespace Telmelia.BIM.Revit.PreviewHandler.Views;

partial class ElementDescriptionVerticalControl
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
        tlpDescription = new System.Windows.Forms.TableLayoutPanel();
        lblUValueData = new System.Windows.Forms.Label();
        lblUValue = new System.Windows.Forms.Label();
        lblSystemData = new System.Windows.Forms.Label();
        lblSystem = new System.Windows.Forms.Label();
        lblManufacturerData = new System.Windows.Forms.Label();
        lblManufacturer = new System.Windows.Forms.Label();
        lblWeightData = new System.Windows.Forms.Label();
        lblWeight = new System.Windows.Forms.Label();
        lblWidthData = new System.Windows.Forms.Label();
        lblWidth = new System.Windows.Forms.Label();
        lblHeightData = new System.Windows.Forms.Label();
        lblHeight = new System.Windows.Forms.Label();
        lblPositionnameData = new System.Windows.Forms.Label();
        lblPositionname = new System.Windows.Forms.Label();
        lblProjectData = new System.Windows.Forms.Label();
        lblProject = new System.Windows.Forms.Label();
        panel1 = new System.Windows.Forms.Panel();
        panel2 = new System.Windows.Forms.Panel();
        pbWindow = new System.Windows.Forms.PictureBox();
        tlpDescription.SuspendLayout();
        panel1.SuspendLayout();
        panel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)pbWindow).BeginInit();
        SuspendLayout();
        // 
        // tlpDescription
        // 
        tlpDescription.ColumnCount = 2;
        tlpDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.7393f));
        tlpDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 69.2607f));
        tlpDescription.Controls.Add(lblUValueData, 1, 7);
        tlpDescription.Controls.Add(lblUValue, 0, 7);
        tlpDescription.Controls.Add(lblSystemData, 1, 6);
        tlpDescription.Controls.Add(lblSystem, 0, 6);
        tlpDescription.Controls.Add(lblManufacturerData, 1, 5);
        tlpDescription.Controls.Add(lblManufacturer, 0, 5);
        tlpDescription.Controls.Add(lblWeightData, 1, 4);
        tlpDescription.Controls.Add(lblWeight, 0, 4);
        tlpDescription.Controls.Add(lblWidthData, 1, 3);
        tlpDescription.Controls.Add(lblWidth, 0, 3);
        tlpDescription.Controls.Add(lblHeightData, 1, 2);
        tlpDescription.Controls.Add(lblHeight, 0, 2);
        tlpDescription.Controls.Add(lblPositionnameData, 1, 1);
        tlpDescription.Controls.Add(lblPositionname, 0, 1);
        tlpDescription.Controls.Add(lblProjectData, 1, 0);
        tlpDescription.Controls.Add(lblProject, 0, 0);
        tlpDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
        tlpDescription.Location = new System.Drawing.Point(0, 183);
        tlpDescription.Name = "tlpDescription";
        tlpDescription.RowCount = 9;
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5f));
        tlpDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tlpDescription.Size = new System.Drawing.Size(240, 167);
        tlpDescription.TabIndex = 1;
        // 
        // lblUValueData
        // 
        lblUValueData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblUValueData.AutoSize = true;
        lblUValueData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblUValueData.Location = new System.Drawing.Point(82, 142);
        lblUValueData.Name = "lblUValueData";
        lblUValueData.Size = new System.Drawing.Size(38, 15);
        lblUValueData.TabIndex = 15;
        lblUValueData.Text = "1,023";
        // 
        // lblUValue
        // 
        lblUValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblUValue.AutoSize = true;
        lblUValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblUValue.Location = new System.Drawing.Point(3, 142);
        lblUValue.Name = "lblUValue";
        lblUValue.Size = new System.Drawing.Size(53, 15);
        lblUValue.TabIndex = 14;
        lblUValue.Text = "U-Value:";
        // 
        // lblSystemData
        // 
        lblSystemData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSystemData.AutoSize = true;
        lblSystemData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblSystemData.Location = new System.Drawing.Point(82, 122);
        lblSystemData.Name = "lblSystemData";
        lblSystemData.Size = new System.Drawing.Size(36, 15);
        lblSystemData.TabIndex = 13;
        lblSystemData.Text = "LK73";
        // 
        // lblSystem
        // 
        lblSystem.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSystem.AutoSize = true;
        lblSystem.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblSystem.Location = new System.Drawing.Point(3, 122);
        lblSystem.Name = "lblSystem";
        lblSystem.Size = new System.Drawing.Size(53, 15);
        lblSystem.TabIndex = 12;
        lblSystem.Text = "System:";
        // 
        // lblManufacturerData
        // 
        lblManufacturerData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblManufacturerData.AutoSize = true;
        lblManufacturerData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblManufacturerData.Location = new System.Drawing.Point(82, 102);
        lblManufacturerData.Name = "lblManufacturerData";
        lblManufacturerData.Size = new System.Drawing.Size(40, 15);
        lblManufacturerData.TabIndex = 11;
        lblManufacturerData.Text = "Galmeza";
        // 
        // lblManufacturer
        // 
        lblManufacturer.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblManufacturer.AutoSize = true;
        lblManufacturer.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblManufacturer.Location = new System.Drawing.Point(3, 102);
        lblManufacturer.Name = "lblManufacturer";
        lblManufacturer.Size = new System.Drawing.Size(57, 15);
        lblManufacturer.TabIndex = 10;
        lblManufacturer.Text = "Supplier:";
        // 
        // lblWeightData
        // 
        lblWeightData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblWeightData.AutoSize = true;
        lblWeightData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblWeightData.Location = new System.Drawing.Point(82, 82);
        lblWeightData.Name = "lblWeightData";
        lblWeightData.Size = new System.Drawing.Size(68, 15);
        lblWeightData.TabIndex = 9;
        lblWeightData.Text = "123,073 kg";
        // 
        // lblWeight
        // 
        lblWeight.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblWeight.AutoSize = true;
        lblWeight.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblWeight.Location = new System.Drawing.Point(3, 82);
        lblWeight.Name = "lblWeight";
        lblWeight.Size = new System.Drawing.Size(50, 15);
        lblWeight.TabIndex = 8;
        lblWeight.Text = "Weight:";
        // 
        // lblWidthData
        // 
        lblWidthData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblWidthData.AutoSize = true;
        lblWidthData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblWidthData.Location = new System.Drawing.Point(82, 62);
        lblWidthData.Name = "lblWidthData";
        lblWidthData.Size = new System.Drawing.Size(60, 15);
        lblWidthData.TabIndex = 7;
        lblWidthData.Text = "1000 mm";
        // 
        // lblWidth
        // 
        lblWidth.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblWidth.AutoSize = true;
        lblWidth.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblWidth.Location = new System.Drawing.Point(3, 62);
        lblWidth.Name = "lblWidth";
        lblWidth.Size = new System.Drawing.Size(43, 15);
        lblWidth.TabIndex = 6;
        lblWidth.Text = "Width:";
        // 
        // lblHeightData
        // 
        lblHeightData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblHeightData.AutoSize = true;
        lblHeightData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblHeightData.Location = new System.Drawing.Point(82, 42);
        lblHeightData.Name = "lblHeightData";
        lblHeightData.Size = new System.Drawing.Size(60, 15);
        lblHeightData.TabIndex = 5;
        lblHeightData.Text = "1000 mm";
        // 
        // lblHeight
        // 
        lblHeight.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblHeight.AutoSize = true;
        lblHeight.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblHeight.Location = new System.Drawing.Point(3, 42);
        lblHeight.Name = "lblHeight";
        lblHeight.Size = new System.Drawing.Size(46, 15);
        lblHeight.TabIndex = 4;
        lblHeight.Text = "Height:";
        // 
        // lblPositionnameData
        // 
        lblPositionnameData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblPositionnameData.AutoSize = true;
        lblPositionnameData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblPositionnameData.Location = new System.Drawing.Point(82, 22);
        lblPositionnameData.Name = "lblPositionnameData";
        lblPositionnameData.Size = new System.Drawing.Size(28, 15);
        lblPositionnameData.TabIndex = 3;
        lblPositionnameData.Text = "001";
        // 
        // lblPositionname
        // 
        lblPositionname.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblPositionname.AutoSize = true;
        lblPositionname.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblPositionname.Location = new System.Drawing.Point(3, 22);
        lblPositionname.Name = "lblPositionname";
        lblPositionname.Size = new System.Drawing.Size(56, 15);
        lblPositionname.TabIndex = 2;
        lblPositionname.Text = "Position:";
        // 
        // lblProjectData
        // 
        lblProjectData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblProjectData.AutoSize = true;
        lblProjectData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblProjectData.Location = new System.Drawing.Point(82, 2);
        lblProjectData.Name = "lblProjectData";
        lblProjectData.Size = new System.Drawing.Size(63, 15);
        lblProjectData.TabIndex = 1;
        lblProjectData.Text = "RVTP-124";
        // 
        // lblProject
        // 
        lblProject.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblProject.AutoSize = true;
        lblProject.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblProject.Location = new System.Drawing.Point(3, 2);
        lblProject.Name = "lblProject";
        lblProject.Size = new System.Drawing.Size(51, 15);
        lblProject.TabIndex = 0;
        lblProject.Text = "Project:";
        // 
        // panel1
        // 
        panel1.Controls.Add(panel2);
        panel1.Controls.Add(tlpDescription);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(5, 5);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(240, 350);
        panel1.TabIndex = 2;
        // 
        // panel2
        // 
        panel2.Controls.Add(pbWindow);
        panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        panel2.Location = new System.Drawing.Point(0, 0);
        panel2.Name = "panel2";
        panel2.Padding = new System.Windows.Forms.Padding(10);
        panel2.Size = new System.Drawing.Size(240, 183);
        panel2.TabIndex = 2;
        // 
        // pbWindow
        // 
        pbWindow.Dock = System.Windows.Forms.DockStyle.Fill;
        pbWindow.Location = new System.Drawing.Point(10, 10);
        pbWindow.Name = "pbWindow";
        pbWindow.Size = new System.Drawing.Size(220, 163);
        pbWindow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        pbWindow.TabIndex = 0;
        pbWindow.TabStop = false;
        // 
        // ElementDescriptionVerticalControl
        // 
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Controls.Add(panel1);
        MaximumSize = new System.Drawing.Size(250, 480);
        MinimumSize = new System.Drawing.Size(250, 360);
        Name = "ElementDescriptionVerticalControl";
        Padding = new System.Windows.Forms.Padding(5);
        Size = new System.Drawing.Size(250, 360);
        Paint += ElementDescriptionVerticalControl_Paint;
        tlpDescription.ResumeLayout(false);
        tlpDescription.PerformLayout();
        panel1.ResumeLayout(false);
        panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)pbWindow).EndInit();
        ResumeLayout(false);
    }

    private System.Windows.Forms.TableLayoutPanel tlpDescription;
    private System.Windows.Forms.Label lblUValueData;
    private System.Windows.Forms.Label lblUValue;
    private System.Windows.Forms.Label lblSystemData;
    private System.Windows.Forms.Label lblSystem;
    private System.Windows.Forms.Label lblManufacturerData;
    private System.Windows.Forms.Label lblManufacturer;
    private System.Windows.Forms.Label lblWeightData;
    private System.Windows.Forms.Label lblWeight;
    private System.Windows.Forms.Label lblWidthData;
    private System.Windows.Forms.Label lblWidth;
    private System.Windows.Forms.Label lblHeightData;
    private System.Windows.Forms.Label lblHeight;
    private System.Windows.Forms.Label lblPositionnameData;
    private System.Windows.Forms.Label lblPositionname;
    private System.Windows.Forms.Label lblProjectData;
    private System.Windows.Forms.Label lblProject;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.PictureBox pbWindow;
    private System.Windows.Forms.Panel panel2;

    #endregion
}
