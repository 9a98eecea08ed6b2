using Rhino;
using Rhino.Commands;

namespace RevolvePlugin
{
  [System.Runtime.InteropServices.Guid("eedc6749-9c2a-4965-8070-08663b729a25")]
  public class SyncRevolveCommand : Command
  {
    public SyncRevolveCommand()
    {
      Instance = this;
    }

    ///<summary>The only instance of this command.</summary>
    public static SyncRevolveCommand Instance
    {
      get; private set;
    }

    ///<returns>The command name as it appears on the Rhino command line.</returns>
    public override string EnglishName => "SyncRevolveCommand";

    /// <summary>
    /// Placeholder that only logs and always reports success; the panel's sync button reaches it by
    /// running its English name as a script.
    /// </summary>
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      RhinoApp.WriteLine("Sync Revolve Command");
      return Result.Success;
    }
  }
}
