using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Eto.Forms;
using RevolvePlugin;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.UI;
using Xunit;
using Environment = System.Environment;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job as the stand-in host runs it: a fresh home folder, document and plug-in load per test.</summary>
public class JobTests
{
  readonly StringWriter output = new StringWriter();
  readonly string home = Directory.CreateTempSubdirectory().FullName;
  readonly RhinoDoc doc = new RhinoDoc();

  public JobTests()
  {
    Directory.CreateDirectory(Path.Combine(home, "Documents"));
    // HOME and Console.Out are process-wide, which is why test parallelization is disabled for the
    // assembly. HOME points at a per-test temp folder, so each test starts without the first-run
    // marker.
    Environment.SetEnvironmentVariable("HOME", home);
    Console.SetOut(output);
  }

  static void Load() => RhinoApp.LoadPlugIn(typeof(RevolvePluginPlugin).Assembly);

  static void Click(string text) => Panels.FindButton(text).PerformClick();

  /// <summary>
  /// Only whole lines count, so a line with any extra text is not matched.
  /// </summary>
  int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

  [Fact]
  public void FirstStartOpensThePanelOnIdleOnceAndLaterStartsOpenNothing()
  {
    Load();
    Assert.True(File.Exists(Path.Combine(home, "Documents", "RevolvePlugin", "revolve_plugin_first_run.txt")));
    Assert.Empty(Panels.OpenPanels);
    RhinoApp.RaiseIdle();
    // Two idle events still open one panel, which shows the open happens once.
    RhinoApp.RaiseIdle();
    Assert.IsType<MainPanel>(Assert.Single(Panels.OpenPanels));
    Assert.Equal(1, Count("[Revolve]Initialize Plugin Panel"));

    // The marker file from the first load stays, so a second load opens nothing.
    Load();
    RhinoApp.RaiseIdle();
    Assert.Empty(Panels.OpenPanels);
  }

  [Fact]
  public void PanelCommandOpensThePanelOnlyOnce()
  {
    Load();
    Assert.True(RhinoApp.RunScript("RevolvePluginCommand", false));
    var panel = Assert.Single(Panels.OpenPanels);
    Assert.True(RhinoApp.RunScript("RevolvePluginCommand", false));
    Assert.Same(panel, Assert.Single(Panels.OpenPanels));
    Assert.Equal(1, Count("RevolvePlugin"));
  }

  [Fact]
  public void PanelShowsItsViewModelsPageWithTheTwoButtons()
  {
    Load();
    RhinoApp.RunScript("RevolvePluginCommand", false);
    var panel = Assert.Single(Panels.OpenPanels);
    Assert.Equal("EtoPanel0", panel.Content.GetType().Name);
    Assert.Equal(new[] { "Export to Revolve", "Sync with Revolve" }, panel.Children.OfType<Button>().Select(b => b.Text));

    var page = new Panel();
    panel.DataContext.GetType().GetProperty("Content").SetValue(panel.DataContext, page);
    Assert.Same(page, panel.Content);
  }

  [Fact]
  public void SyncButtonRunsTheSyncCommand()
  {
    Load();
    RhinoApp.RunScript("RevolvePluginCommand", false);
    Click("Sync with Revolve");
    Assert.EndsWith("Sync with Revolve button clicked\nSync Revolve Command\n", output.ToString());
    Assert.True(RhinoApp.RunScript("SyncRevolveCommand", false));
    Assert.Equal(2, Count("Sync Revolve Command"));
  }

  [SkippableFact]
  public void ExportButtonUploadsTheModelAndOpensTheBrowser()
  {
    try
    {
      doc.Objects.Add(new RhinoObject(new Rhino.Geometry.Point(new Point3d(1, 2, 3)), new ObjectAttributes()));
      doc.Objects.Add(new RhinoObject(new LineCurve(Point3d.Origin, new Point3d(1, 1, 1)), new ObjectAttributes()));
      doc.Objects.Add(new RhinoObject(null, new ObjectAttributes()));
    }
    catch (DllNotFoundException e)
    {
      throw new SkipException("Rhino3dm's native library cannot load on this machine: " + e.Message.Split('\n')[1]);
    }
    var browser = Path.Combine(home, "xdg-open");
    // The URL goes to a temp file and is then renamed, so the polling below never reads a
    // half-written file.
    File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.url\"\n");
    File.SetUnixFileMode(browser, UnixFileMode.UserRead | UnixFileMode.UserExecute);
    // Putting home first on PATH makes this script the opener that gets found.
    Environment.SetEnvironmentVariable("PATH", home + ":" + Environment.GetEnvironmentVariable("PATH"));
    Load();
    RhinoApp.RunScript("RevolvePluginCommand", false);

    Assert.False(RhinoApp.RunScript("ExportToRevolveCommand", false));
    Assert.Contains("(localhost:8000)", output.ToString());

    var root = AppContext.BaseDirectory;
    // The loop walks up from the test binaries until it finds the solution folder.
    while (!File.Exists(Path.Combine(root, "RevolvePlugin.slnx")))
      root = Path.GetDirectoryName(root);
    var uploads = Path.Combine(home, "uploads");
    using var server = Process.Start("dotnet", new[] { "run", "--project", Path.Combine(root, "stubs", "RevolveServer"), "--", uploads });
    try
    {
      using var client = new HttpClient();
      // This allows 240 retries at 500 ms, about two minutes, since `dotnet run` builds before
      // serving. The 241st failure is thrown.
      for (var i = 0; ; i++)
        try { client.GetAsync("http://localhost:8000/").Wait(); break; }
        catch when (i < 240) { Thread.Sleep(500); }
      // Clearing the output lets the exact-match check below see only this click.
      output.GetStringBuilder().Clear();
      Click("Export to Revolve");
      var saved = Assert.Single(Directory.GetFiles(uploads, "*.3dm"));
      Assert.Equal($"Export to Revolve button clicked\n{{\"name\":\"model.3dm\",\"bytes\":{new FileInfo(saved).Length}}}\n", output.ToString());
      // Three objects were added, but one has null geometry, so two are expected.
      Assert.Equal(2, File3dm.Read(saved).Objects.Count);
      for (var i = 0; i < 100 && !File.Exists(browser + ".url"); i++)
        Thread.Sleep(100);
      Assert.Equal("https://google.com\n", File.ReadAllText(browser + ".url"));

      var path = Environment.GetEnvironmentVariable("PATH");
      // With only a nonexistent folder on PATH, no opener is found and the export must fail.
      Environment.SetEnvironmentVariable("PATH", home + "/no-browser");
      Assert.False(RhinoApp.RunScript("ExportToRevolveCommand", false));
      Environment.SetEnvironmentVariable("PATH", path);
    }
    finally
    {
      // Killing the whole tree also stops the server process that `dotnet run` started.
      server.Kill(true);
    }
  }
}
