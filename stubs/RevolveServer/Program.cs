// Stand-in for the Revolve server, which cannot be had here. Listens on http://localhost:8000; POST /upload/
// saves the multipart field "file" under the folder given (uploads/ by default) and answers with the saved
// file's name and byte count.
var folder = Directory.CreateDirectory(args.FirstOrDefault() ?? "uploads").FullName;
var app = WebApplication.Create();
app.MapPost("/upload/", async (IFormFile file) =>
{
  var name = Path.GetFileName(file.FileName);
  using (var stream = File.Create(Path.Combine(folder, name)))
    await file.CopyToAsync(stream);
  return Results.Ok(new { name, bytes = file.Length });
}).DisableAntiforgery();
app.Run("http://localhost:8000");
