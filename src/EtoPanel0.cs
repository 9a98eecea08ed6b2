/*
 * Builds a panel page whose two stretched buttons each run a named Rhino command.
 */
using Eto.Drawing;
using Eto.Forms;

using Rhino;


namespace RevolvePlugin
{
  internal class EtoPanel0 : SampleCsWizardEtoPanel
  {
    public EtoPanel0(SampleCsWizardPanelViewModel dataContext)
      : base(dataContext)
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      var ExportToRevolveButton = new Button { Text = "Export to Revolve" };
      var SyncWithRevolveButton = new Button { Text = "Sync with Revolve" };
      ExportToRevolveButton.Click += delegate
      {
        RhinoApp.WriteLine("Export to Revolve button clicked");
        RhinoApp.RunScript("ExportToRevolveCommand", false);
      };

      SyncWithRevolveButton.Click += delegate
      {
        RhinoApp.WriteLine("Sync with Revolve button clicked");
        RhinoApp.RunScript("SyncRevolveCommand", false);
      };

      Content = new TableLayout
      {
        Rows =
        {
          new StackLayout
          {
            Padding = 0,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Items =
            {
              ExportToRevolveButton,
              SyncWithRevolveButton
            }
          },
        }
      };

    }
  }
}
