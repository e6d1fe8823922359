// Stand-in for the iOS platform (Foundation): the few Foundation types the app names.
namespace Foundation;

[AttributeUsage(AttributeTargets.Class)]
public sealed class RegisterAttribute : Attribute
{
    public RegisterAttribute(string name)
    {
    }
}

public class NSObject
{
}

public class NSUrl : NSObject
{
    NSUrl(string path)
    {
        FilePath = path;
    }

    internal string FilePath { get; }

    public static NSUrl FromFilename(string path) => new NSUrl(path);
}

public class NSError : NSObject
{
    internal NSError(string description)
    {
        Description = description;
    }

    internal string Description { get; }
}
