/*
 * Sets the window topmost once it is initialized and clears this after its content renders. The
 * window comes to the front on opening without staying pinned there.
 */
using System;

namespace Telmelia.BIM.Revit.Dialogs.OverviewDialog.Views
{
  public partial class OverviewView
  {
    public OverviewView()
    {
      InitializeComponent();
    }

    protected override void OnContentRendered(EventArgs e)
    {
      base.OnContentRendered(e);

      Topmost = false;
    }

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);

      Topmost = true;
    }
  }
}
