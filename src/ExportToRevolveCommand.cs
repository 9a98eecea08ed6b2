using System;

using Rhino;
using Rhino.Commands;

namespace RevolvePlugin
{
  public class ExportToRevolveCommand : Command
  {
    readonly string PluginLogPrefix = "[revolve Rhino Plugin]";
    public ExportToRevolveCommand()
    {
      Instance = this;
    }

    ///<summary>The only instance of this command.</summary>
    public static ExportToRevolveCommand Instance
    {
      get; private set;
    }

    public override string EnglishName => "ExportToRevolveCommand";

    /// <summary>
    /// Copies every object that has geometry into an in-memory File3dm and sends it to the Revolve
    /// server, then opens the browser; objects with null geometry are skipped.
    /// </summary>
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      using var file3dm = new Rhino.FileIO.File3dm();
      foreach (var obj in doc.Objects)
      {
        var geometry = obj.Geometry;
        if (geometry != null)
        {
          file3dm.Objects.Add(geometry, obj.Attributes);
        }
      }

      // Any exception that escapes the upload or OpenUrl is logged and reported as a failed command
      // instead of propagating to Rhino. The upload waits off the calling thread, so it cannot
      // deadlock on the UI thread.
      try
      {
        var fileBytes = file3dm.ToByteArray();
        System.Threading.Tasks.Task.Run(() => SendToRevolve("http://localhost:8000/upload/", fileBytes, "model.3dm")).GetAwaiter().GetResult();
        return Result.Success;
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine(e.Message);
        return Result.Failure;
      }
    }


    /// <summary>
    /// Tries a direct start first; on failure falls back per platform, and rethrows only when the
    /// platform is not Windows, Linux or macOS.
    /// </summary>
    void OpenUrl(string url)
    {
      try
      {
        System.Diagnostics.Process.Start(url);
      }
      catch (Exception e)
      {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
          var psi = new System.Diagnostics.ProcessStartInfo(url)
          {
            UseShellExecute = true
          };
          System.Diagnostics.Process.Start(psi);
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
        {
          System.Diagnostics.Process.Start("xdg-open", url);
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
        {
          System.Diagnostics.Process.Start("open", url);
        }
        else
        {
          RhinoApp.WriteLine($"{PluginLogPrefix}Fail to open a browser: {e.Message}");
          throw;
        }
      }
    }


    /// <summary>
    /// Posts the bytes as multipart form data in a field named "file"; a non-success status throws
    /// before the body is read.
    /// </summary>
    private async System.Threading.Tasks.Task<string> Upload3DMFile(string url, byte[] fileBytes, string fileName)
    {
      using (var client = new System.Net.Http.HttpClient())
      using (var content = new System.Net.Http.MultipartFormDataContent())
      using (var byteContent = new System.Net.Http.ByteArrayContent(fileBytes))
      {
        byteContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/octet-stream");
        content.Add(byteContent, "file", fileName);
        var response = await client.PostAsync(url, content);
        response.EnsureSuccessStatusCode();
        string responseContent = await response.Content.ReadAsStringAsync();
        RhinoApp.WriteLine(responseContent);
        return responseContent;
      }
    }

    /// <summary>
    /// The url argument is not used; the upload always targets the fixed local address.
    /// </summary>
    private async System.Threading.Tasks.Task SendToRevolve(string url, byte[] fileBytes, string fileName)
    {
      await Upload3DMFile("http://localhost:8000/upload/", fileBytes, fileName);
      OpenUrl("https://google.com");
    }
  }
}
