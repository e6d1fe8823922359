// Stand-in for the package CommunityToolkit.Maui.Core (toast contract).
namespace CommunityToolkit.Maui.Core;

public enum ToastDuration
{
    Short,
}

public interface IToast
{
    Task Show(CancellationToken token = default);
}
