// Stand-in for the iOS platform (WebKit): the app names this namespace in a using line only.
namespace WebKit;

public static class WebKitPlaceholder
{
}
