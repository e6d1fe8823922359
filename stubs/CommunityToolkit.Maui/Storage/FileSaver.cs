// Stand-in for the package CommunityToolkit.Maui (FileSaver): saves into the folder "Dateien" beside
// the app data, as a user who accepts the suggested name would, and shows the path on the screen.
using UIKit;

namespace CommunityToolkit.Maui.Storage;

public interface IFileSaver
{
    Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken);
}

public record FileSaverResult(string FilePath, Exception Exception)
{
    public bool IsSuccessful => Exception is null;
}

public static class FileSaver
{
    public static IFileSaver Default { get; } = new FolderFileSaver();
}

sealed class FolderFileSaver : IFileSaver
{
    public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken)
    {
        try
        {
            string path = Path.Combine(PlatformHost.FolderBesideAppData("Dateien"), Path.GetFileName(fileName));
            if (stream is MemoryStream memory)
                await File.WriteAllBytesAsync(path, memory.ToArray(), cancellationToken);
            else
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                await using var file = File.Create(path);
                await stream.CopyToAsync(file, cancellationToken);
            }
            PlatformHost.Show("Gespeichert: " + path);
            return new FileSaverResult(path, null);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return new FileSaverResult(null, ex);
        }
    }
}
