// Stand-in for the iOS platform (the device behind MAUI Essentials): device info, display, file
// system, browser, file picker and preferences, set into Essentials through its internal setters.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace UIKit;

/// <summary>
/// Puts fixed or local-file versions of the Essentials services in place of the iOS ones through
/// their internal setters, and makes German the default culture for threads; unlike iOS, nothing
/// here reads the real device, screen, browser or user defaults.
/// </summary>
internal static class DeviceSetup
{
    public static void Install()
    {
        var culture = CultureInfo.GetCultureInfo("de-DE");
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;

        SetInternal(typeof(DeviceInfo), "SetCurrent", new StandInDeviceInfo());
        SetInternal(typeof(DeviceDisplay), "SetCurrent", new StandInDeviceDisplay());
        SetInternal(typeof(FileSystem), "SetCurrent", new StandInFileSystem());
        SetInternal(typeof(Browser), "SetDefault", new StandInBrowser());
        SetInternal(typeof(FilePicker), "SetDefault", new StandInFilePicker());
        SetInternal(typeof(Preferences), "SetDefault", new StandInPreferences());
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new StandInFontNamedSize());
    }

    /// <summary>Hooks MainThread (Essentials) to the main loop; MAUI sets the same hook when the app is built.</summary>
    public static void HookMainThread(MainLoop loop)
    {
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, new object[] { (Func<bool>)(() => !loop.IsDispatchRequired), (Action<Action>)(a => loop.Dispatch(a)) });
    }

    static void SetInternal(Type type, string method, object implementation)
    {
        var setter = type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(type.FullName, method);
        setter.Invoke(null, new[] { implementation });
    }

    public static string AppDataDirectory
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("LANTATO_DATEN");
            if (string.IsNullOrWhiteSpace(folder))
                folder = Path.Combine(AppContext.BaseDirectory, "Daten");
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>A folder beside the app data folder (Drucker, Dateien), created when missing.</summary>
    public static string FolderBesideAppData(string name)
    {
        string data = AppDataDirectory.TrimEnd(Path.DirectorySeparatorChar);
        string folder = Path.Combine(Path.GetDirectoryName(data) ?? data, name);
        Directory.CreateDirectory(folder);
        return folder;
    }
}

internal sealed class StandInDeviceInfo : IDeviceInfo
{
    /// <summary>
    /// Every value here is fixed, where iOS reports the actual model, device name and system
    /// version.
    /// </summary>
    public string Model => "Mac";
    public string Manufacturer => "Apple";
    public string Name => Environment.MachineName;
    public string VersionString => "17.0";
    public Version Version => new(17, 0);
    public DevicePlatform Platform => DevicePlatform.macOS;
    public DeviceIdiom Idiom => DeviceIdiom.Desktop;
    public DeviceType DeviceType => DeviceType.Physical;
}

internal sealed class StandInDeviceDisplay : IDeviceDisplay
{
    /// <summary>
    /// The flag is only stored; on iOS, setting it turns the idle timer off so the screen stays
    /// lit.
    /// </summary>
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo => new(1920, 1080, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0, 60);

    /// <summary>
    /// Handlers are dropped, so MainDisplayInfoChanged never fires, unlike iOS, which raises it
    /// when the display changes, for example on rotation.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

internal sealed class StandInFileSystem : IFileSystem
{
    public string AppDataDirectory => DeviceSetup.AppDataDirectory;

    public string CacheDirectory
    {
        get
        {
            string folder = Path.Combine(AppDataDirectory, "Cache");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    static string PackagePath(string filename) => Path.Combine(AppContext.BaseDirectory, filename.Replace('\\', '/'));

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));
}

internal sealed class StandInBrowser : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        // Nothing opens here, unlike iOS, which opens the link in a browser; the link only becomes
        // a message line, and the result is always true.
        Host.Show("Browser: " + uri);
        return Task.FromResult(true);
    }
}

internal sealed class StandInFilePicker : IFilePicker
{
    public async Task<FileResult> PickAsync(PickOptions options)
    {
        string types = "";
        try
        {
            var list = options?.FileTypes?.Value;
            if (list != null)
                types = " (" + string.Join(" ", list) + ")";
        }
        catch (Exception)
        {
        }
        string path = await Host.Ask("FilePicker: " + (options?.PickerTitle ?? "Datei auswählen") + types, answer => null, null);
        return string.IsNullOrWhiteSpace(path) ? null : new FileResult(Path.GetFullPath(path.Trim()));
    }

    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options)
    {
        var file = await PickAsync(options);
        return file == null ? Array.Empty<FileResult>() : new[] { file };
    }
}

internal sealed class StandInPreferences : IPreferences
{
    /// <summary>
    /// Values live only in memory and are lost when the process ends, unlike iOS Preferences, which
    /// persist in the user defaults.
    /// </summary>
    readonly Dictionary<string, object> values = new();

    static string Key(string key, string sharedName) => (sharedName ?? "") + "\u001f" + key;

    public bool ContainsKey(string key, string sharedName = null)
    {
        lock (values) return values.ContainsKey(Key(key, sharedName));
    }

    public void Remove(string key, string sharedName = null)
    {
        lock (values) values.Remove(Key(key, sharedName));
    }

    public void Clear(string sharedName = null)
    {
        lock (values)
            foreach (var k in values.Keys.Where(k => k.StartsWith((sharedName ?? "") + "\u001f")).ToList())
                values.Remove(k);
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (values) values[Key(key, sharedName)] = value;
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        lock (values) return values.TryGetValue(Key(key, sharedName), out var v) && v is T t ? t : defaultValue;
    }
}

/// <summary>The platform's sizes for named font sizes ("Medium", "Large", ...).</summary>
internal sealed class StandInFontNamedSize : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Body => 16,
        NamedSize.Large or NamedSize.Subtitle => 20,
        NamedSize.Title => 24,
        _ => 14,
    };
}
