/*
 * Registers the plugin panel when the command object is constructed, and opens that panel when the
 * command runs unless it is already visible.
 */
using Eto.Drawing;

using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.UI;

namespace RevolvePlugin
{
  public class RevolvePluginCommand : Command
  {
    public RevolvePluginCommand()
    {
      Instance = this;
      var icon = DrawingUtilities.IconFromResource("favicon.ico", null);
      // Registration ties MainPanel to this plug-in; RunCommand later finds it through MainPanel's
      // Guid attribute.
      Panels.RegisterPanel(PlugIn, typeof(MainPanel), LOC.STR("RevolvePlugin"), icon, PanelType.System);
    }

    ///<summary>The only instance of this command.</summary>
    public static RevolvePluginCommand Instance
    {
      get; private set;
    }

    ///<returns>The command name as it appears on the Rhino command line.</returns>
    public override string EnglishName => "RevolvePluginCommand";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      RhinoApp.WriteLine("The {0} command is under construction.", EnglishName);

      var id = typeof(MainPanel).GUID;

      // Already visible: nothing to open, and the command still reports success.
      if (Panels.IsPanelVisible(id))
      {
        return Result.Success;
      }

      Panels.OpenPanel(id);

      return Result.Success;
    }
  }
}
