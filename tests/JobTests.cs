using System;
using System.IO;
using System.Linq;
using Eto.Forms;
using RevolvePlugin;
using Rhino;
using Rhino.UI;
using Xunit;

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
    Environment.SetEnvironmentVariable("HOME", home);
    Console.SetOut(output);
  }

  static void Load() => RhinoApp.LoadPlugIn(typeof(RevolvePluginPlugin).Assembly);

  static void Click(string text) =>
    Panels.OpenPanels.SelectMany(p => p.Children).OfType<Button>().Single(b => b.Text == text).PerformClick();

  int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

  [Fact]
  public void FirstStartOpensThePanelOnIdleOnceAndLaterStartsOpenNothing()
  {
    Load();
    Assert.True(File.Exists(Path.Combine(home, "Documents", "RevolvePlugin", "revolve_plugin_first_run.txt")));
    Assert.Empty(Panels.OpenPanels);
    RhinoApp.RaiseIdle();
    RhinoApp.RaiseIdle();
    Assert.IsType<MainPanel>(Assert.Single(Panels.OpenPanels));
    Assert.Equal(1, Count("[Revolve]Initialize Plugin Panel"));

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
}
