/*
 * Loads at Rhino startup; when no marker file exists it creates one and opens the plugin panel
 * through repeated idle-time command runs.
 */
using System;

using Rhino;
using Rhino.PlugIns;
using Rhino.UI;
using System.IO;

namespace RevolvePlugin
{
  public class RevolvePluginPlugin : PlugIn
  {
    /// <summary>
    /// Each read creates the RevolvePlugin folder under MyDocuments if absent, so the returned
    /// path's folder exists.
    /// </summary>
    private string firstRunFilePath
    {
      get
      {
        string folderPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "RevolvePlugin");
        if (!Directory.Exists(folderPath))
        {
          Directory.CreateDirectory(folderPath);
        }

        return System.IO.Path.Combine(folderPath, "revolve_plugin_first_run.txt");
      }
    }
    public RevolvePluginPlugin()
    {
      Instance = this;
    }

    ///<summary>Gets the only instance of the RevolvePluginPlugin plug-in.</summary>
    public static RevolvePluginPlugin Instance
    {
      get; private set;
    }


    public override PlugInLoadTime LoadTime
    {
      get
      {
        return PlugInLoadTime.AtStartup;
      }
    }

    protected override LoadReturnCode OnLoad(ref string errorMessage)
    {
      if (IsFirstRun())
      {
        MarkAsRun();
      }
      return LoadReturnCode.Success;
    }

    void OnIdle(object sender, EventArgs e)
    {
      RhinoApp.WriteLine("[Revolve]Initialize Plugin Panel");
      RhinoApp.RunScript("RevolvePluginCommand", false);
      // Unsubscribing only after the panel shows means the command runs again on later idle events
      // while it stays hidden.
      if (Panels.IsPanelVisible(typeof(MainPanel)))
      {
        RhinoApp.Idle -= OnIdle;
      }
    }

    private bool IsFirstRun()
    {
      return !File.Exists(firstRunFilePath);
    }

    private void MarkAsRun()
    {
      // The empty file is the marker; deleting it makes the next load a first run again.
      File.Create(firstRunFilePath).Dispose();
      RhinoApp.Idle += OnIdle;
    }

  }
}
