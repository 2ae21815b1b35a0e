/*
 * Shows one elevation's data as a picture on the left and a two-column label table on the right,
 * with a light-gray border drawn on each paint. Assigning ElementDescriptionModel rewrites all
 * data labels and the image at once, while assigning null leaves them as they were.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telmelia.BIM.Revit.PreviewHandler.Model;

namespace Telmelia.BIM.Revit.PreviewHandler.Views;

public partial class ElementDescriptionHorizontalControl : UserControl
{
    private ElevationModel _elementDescriptionModel;

    public ElementDescriptionHorizontalControl()
    {
        InitializeComponent();
    }

    public ElevationModel ElementDescriptionModel
    {
        get => _elementDescriptionModel;
        set
        {
            _elementDescriptionModel = value;

            if (value is not null)
                RefreshDesignation();
        }
    }

    /// <summary>
    /// Missing texts show "-", and missing numbers show "-" followed by their unit.
    /// </summary>
    private void RefreshDesignation()
    {
        lblProjectData.Text = _elementDescriptionModel.ProjectName ?? "-";
        lblPositionnameData.Text = _elementDescriptionModel.ElevationName ?? "-";

        lblHeightData.Text = _elementDescriptionModel.Height.HasValue
            ? $"{_elementDescriptionModel.Height.Value.ToString(CultureInfo.CurrentUICulture)} mm"
            : "- mm";

        lblWidthData.Text = _elementDescriptionModel.Width.HasValue
            ? $"{_elementDescriptionModel.Width.Value.ToString(CultureInfo.CurrentUICulture)} mm"
            : "- mm";

        // Weight is rounded to one decimal place, so 123.073 becomes 123.1 kg, using the current
        // culture's decimal mark.
        lblWeightData.Text = _elementDescriptionModel.Weight.HasValue
            ? $"{_elementDescriptionModel.Weight.Value:0.0}".ToString(CultureInfo.CurrentUICulture) + " kg"
            : "- kg";

        lblManufacturerData.Text = ElementDescriptionModel.Supplier ?? "-";
        lblSystemData.Text = ElementDescriptionModel.System ?? "-";

        if (_elementDescriptionModel.UValue.HasValue)
        {
            // A U-value within 1e-15 of zero is treated as absent and shows a bare "-" without the
            // unit, unlike a missing value.
            if (Math.Abs(_elementDescriptionModel.UValue.Value) < 0.000000000000001)
                lblUValueData.Text = "-";
            else
                lblUValueData.Text =
                    $"{_elementDescriptionModel.UValue.Value.ToString(CultureInfo.CurrentUICulture)} W/(m²K)";
        }
        else
        {
            lblUValueData.Text = "- W/(m²K)";
        }

        // The designer sets the picture box to Zoom, so the model's bitmap is scaled to fit the
        // left panel.
        pbWindow.Image = ElementDescriptionModel.Bitmap;
    }

    private void ElementDescriptionHorizontalControl_Paint(object sender, PaintEventArgs e)
    {
        ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.LightGray, ButtonBorderStyle.Solid);
    }
}
