/*
 * Hosts the plugin's Rhino panel, showing whichever control its view model's Content currently
 * holds.
 */
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI;

using System;
using System.Runtime.InteropServices;

namespace RevolvePlugin
{
  /// <summary>
  /// This fixed Guid is the panel id that RevolvePluginCommand looks up.
  /// </summary>
  [Guid("5b2184b1-7dca-43bf-8c4b-6a5ce2c82649")]
  public class MainPanel : Panel
  {
    public MainPanel(uint documentRuntimeSerialNumber)
    {
      Padding = 6;
      var dataContext = new SampleCsWizardPanelViewModel(documentRuntimeSerialNumber);
      DataContext = dataContext;

      this.Bind(c => c.Content, dataContext, m => m.Content, DualBindingMode.OneWay);
    }
  }
}
