// Stand-in for the host program's UI API (RhinoCommon's Rhino.UI) and for the Eto platform that the host
// supplies: a panel is "shown" by writing its caption and buttons, and each Eto handler only keeps what is
// set on it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Rhino.PlugIns;

namespace Rhino.UI
{
  public enum PanelType { System }

  public static class Panels
  {
    static readonly Dictionary<Guid, (Type Type, string Caption)> s_registered = new Dictionary<Guid, (Type, string)>();
    static readonly Dictionary<Guid, Panel> s_open = new Dictionary<Guid, Panel>();

    public static IEnumerable<Panel> OpenPanels => s_open.Values;

    /// <summary>The button with this text on an open panel, or null.</summary>
    public static Button FindButton(string text) =>
      OpenPanels.SelectMany(p => p.Children).OfType<Button>().FirstOrDefault(b => b.Text == text);

    public static void RegisterPanel(PlugIn plugIn, Type panelType, string caption, Eto.Drawing.Icon icon, PanelType type) =>
      s_registered[panelType.GUID] = (panelType, caption);

    public static bool IsPanelVisible(Guid panelId) => s_open.ContainsKey(panelId);

    public static bool IsPanelVisible(Type panelType) => IsPanelVisible(panelType.GUID);

    /// <summary>Creates the registered panel for the active document and shows it.</summary>
    public static void OpenPanel(Guid panelId)
    {
      var (type, caption) = s_registered[panelId];
      var panel = s_open[panelId] = (Panel)Activator.CreateInstance(type, RhinoDoc.ActiveDoc.RuntimeSerialNumber);
      RhinoApp.WriteLine(caption);
      foreach (var button in panel.Children.OfType<Button>())
        RhinoApp.WriteLine("  [{0}]", button.Text);
    }

    internal static void Reset()
    {
      s_registered.Clear();
      s_open.Clear();
    }
  }

  public static class DrawingUtilities
  {
    /// <summary>The embedded resource whose name ends with the given one, from the calling assembly where none is given.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Eto.Drawing.Icon IconFromResource(string resourceName, Assembly assembly)
    {
      assembly ??= Assembly.GetCallingAssembly();
      var name = assembly.GetManifestResourceNames().First(n => n.EndsWith(resourceName));
      return new Eto.Drawing.Icon(assembly.GetManifestResourceStream(name));
    }
  }

  public class ViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  class StandInPlatform : Eto.Platform
  {
    public StandInPlatform()
    {
      foreach (var type in new[] { typeof(Panel.IHandler), typeof(Button.IHandler), typeof(TableLayout.IHandler), typeof(Eto.Drawing.Icon.IHandler) })
        Add(type, () => DispatchProxy.Create(type, typeof(StandInHandler)));
    }

    public override string ID => "StandIn";
  }

  /// <summary>Serves every handler interface: a property reads what was last set on it; Enabled and Visible read true.</summary>
  public class StandInHandler : DispatchProxy
  {
    readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

    protected override object Invoke(MethodInfo method, object[] args)
    {
      var name = method.Name.Substring(method.Name.IndexOf('_') + 1);
      if (method.Name.StartsWith("set_"))
        m_values[name] = args[^1];
      else if (m_values.TryGetValue(name, out var value))
        return value;
      else if (name == "Enabled" || name == "Visible")
        return true;
      return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
  }
}
