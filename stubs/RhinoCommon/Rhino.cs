// Stand-in for the host program's API (RhinoCommon), which no registry serves: only the members that the
// plug-in calls and that the stand-in host needs. Geometry and attributes are Rhino3dm's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Rhino
{
  public static class RhinoApp
  {
    public static event EventHandler Idle;

    public static void WriteLine(string message) => Console.WriteLine(message);

    public static void WriteLine(string format, object arg) => Console.WriteLine(format, arg);

    /// <summary>Runs the loaded command whose English name is the script on the active document.</summary>
    public static bool RunScript(string script, bool echo)
    {
      var command = Command.Loaded.Find(c => c.EnglishName == script);
      if (command == null)
      {
        WriteLine("Unknown command: {0}", script);
        return false;
      }
      try
      {
        return command.Run(RhinoDoc.ActiveDoc) == Result.Success;
      }
      catch (Exception e)
      {
        WriteLine(e.Message);
        return false;
      }
    }

    /// <summary>Raised by the host when it has nothing else to do.</summary>
    public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);

    /// <summary>
    /// Loads a plug-in as the host does, into a fresh session: its PlugIn subclass, then each public command,
    /// then OnLoad where the plug-in loads at startup.
    /// </summary>
    public static void LoadPlugIn(Assembly assembly)
    {
      if (Eto.Platform.Instance == null)
        Eto.Platform.Initialize(new UI.StandInPlatform());
      Idle = null;
      Command.Loaded.Clear();
      UI.Panels.Reset();
      var plugIn = Command.Loading = (PlugIn)Activator.CreateInstance(assembly.GetTypes().First(t => t.IsSubclassOf(typeof(PlugIn))));
      foreach (var type in assembly.GetExportedTypes().Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(Command))))
        Command.Loaded.Add((Command)Activator.CreateInstance(type));
      var error = "";
      if (plugIn.LoadTime == PlugInLoadTime.AtStartup)
        plugIn.Load(ref error);
    }
  }

  public class RhinoDoc
  {
    static uint s_lastSerialNumber;

    /// <summary>Opens a new document, which becomes the active one.</summary>
    public RhinoDoc()
    {
      ActiveDoc = this;
    }

    public static RhinoDoc ActiveDoc { get; private set; }

    public uint RuntimeSerialNumber { get; } = ++s_lastSerialNumber;

    public List<RhinoObject> Objects { get; } = new List<RhinoObject>();

    public static RhinoDoc FromRuntimeSerialNumber(uint serialNumber) =>
      ActiveDoc?.RuntimeSerialNumber == serialNumber ? ActiveDoc : null;
  }
}

namespace Rhino.DocObjects
{
  public class RhinoObject
  {
    public RhinoObject(Geometry.GeometryBase geometry, ObjectAttributes attributes)
    {
      Geometry = geometry;
      Attributes = attributes;
    }

    public Geometry.GeometryBase Geometry { get; }

    public ObjectAttributes Attributes { get; }
  }
}

namespace Rhino.Commands
{
  public enum Result { Success, Failure }

  public enum RunMode { Interactive }

  public abstract class Command
  {
    internal static readonly List<Command> Loaded = new List<Command>();
    internal static PlugIn Loading;

    public PlugIn PlugIn { get; } = Loading;

    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    internal Result Run(RhinoDoc doc) => RunCommand(doc, RunMode.Interactive);
  }
}

namespace Rhino.PlugIns
{
  public enum PlugInLoadTime { WhenNeeded, AtStartup }

  public enum LoadReturnCode { Success }

  public abstract class PlugIn
  {
    public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;

    protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;

    internal LoadReturnCode Load(ref string errorMessage) => OnLoad(ref errorMessage);
  }
}
