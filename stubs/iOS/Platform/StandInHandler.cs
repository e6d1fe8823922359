// Stand-in for the iOS platform (UIKit views behind MAUI handlers): a handler without a native view
// that gives the application, the window and each shown page a MauiContext, and that finishes
// NavigationPage requests as a native navigation controller would.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace UIKit;

internal sealed class StandInHandler : IViewHandler
{
    public StandInHandler(IMauiContext context)
    {
        MauiContext = context;
    }

    public IMauiContext MauiContext { get; private set; }

    public IElement VirtualView { get; private set; }

    IView IViewHandler.VirtualView => VirtualView as IView;

    /// <summary>
    /// No native view stands behind any element, where an iOS handler holds the UIView it made for
    /// its element.
    /// </summary>
    public object PlatformView => null;

    public object ContainerView => null;

    public bool HasContainer { get; set; }

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

    public void SetVirtualView(IElement view)
    {
        VirtualView = view;
        if (view is Element element && element.Handler != this)
            element.Handler = this;
    }

    /// <summary>
    /// Changed properties reach no native view and are dropped, unlike an iOS handler, which maps
    /// each one onto its UIView.
    /// </summary>
    public void UpdateValue(string property)
    {
    }

    public void Invoke(string command, object args = null)
    {
        if (command == nameof(IStackNavigation.RequestNavigation) && VirtualView is IStackNavigation stack && args is NavigationRequest request)
            MainLoop.Current?.Dispatch(() => stack.NavigationFinished(request.NavigationStack));
    }

    public void DisconnectHandler()
    {
        var view = VirtualView;
        VirtualView = null;
        if (view is Element element && element.Handler == this)
            element.Handler = null;
    }

    /// <summary>
    /// Every element measures as zero size and nothing is laid out, unlike iOS, which measures and
    /// arranges the native view.
    /// </summary>
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;

    public void PlatformArrange(Rect frame)
    {
    }
}

/// <summary>The services of the platform's MauiContexts: the app's services plus the dialog delegates.</summary>
internal sealed class StandInServices : IServiceProvider, IKeyedServiceProvider
{
    readonly IServiceProvider inner;

    public StandInServices(IServiceProvider inner)
    {
        this.inner = inner;
    }

    public object GetService(Type serviceType) => inner.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey)
    {
        object dialog = serviceKey switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, Microsoft.Maui.Controls.Internals.AlertArguments, Task<bool>>)Dialogs.Alert,
            "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, Microsoft.Maui.Controls.Internals.ActionSheetArguments, Task<string>>)Dialogs.ActionSheet,
            "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, Microsoft.Maui.Controls.Internals.PromptArguments, Task<string>>)Dialogs.Prompt,
            _ => null,
        };
        if (dialog != null && serviceType.IsInstanceOfType(dialog))
            return dialog;
        return (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
    }

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType} with key {serviceKey}.");
}
