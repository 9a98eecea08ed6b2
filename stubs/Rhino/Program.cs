// Stand-in for the host program: opens a document (the objects of the .3dm file given, else empty), loads the
// plug-in, then reads lines until input ends. A line that is the text of a button on an open panel clicks it;
// any other line runs as a command. Idle is raised after loading and after each line.
using System;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.UI;

var doc = new RhinoDoc();
using var model = args.Length > 0 ? File3dm.Read(args[0]) : null;
foreach (var obj in model?.Objects ?? Enumerable.Empty<File3dmObject>())
  doc.Objects.Add(new RhinoObject(obj.Geometry, obj.Attributes));
RhinoApp.LoadPlugIn(typeof(RevolvePlugin.RevolvePluginPlugin).Assembly);
RhinoApp.RaiseIdle();
for (string line; (line = Console.ReadLine()) != null; RhinoApp.RaiseIdle())
{
  var button = Panels.FindButton(line);
  if (button != null)
    button.PerformClick();
  else
    RhinoApp.RunScript(line, true);
}
