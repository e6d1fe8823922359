// Stand-in for the package Syncfusion.Maui.NavigationDrawer: size, transition, header and content of the drawer.
namespace Syncfusion.Maui.NavigationDrawer;

/// <summary>
/// Only these five settings exist in this stub; the Syncfusion class also has others, such as
/// Position and a drawer footer.
/// </summary>
public class DrawerSettings : BindableObject
{
    public static readonly BindableProperty TransitionProperty = BindableProperty.Create(
        nameof(Transition), typeof(Transition), typeof(DrawerSettings), Transition.SlideOnTop);

    public static readonly BindableProperty DrawerWidthProperty = BindableProperty.Create(
        nameof(DrawerWidth), typeof(double), typeof(DrawerSettings), 200d);

    public static readonly BindableProperty DrawerHeaderHeightProperty = BindableProperty.Create(
        nameof(DrawerHeaderHeight), typeof(double), typeof(DrawerSettings), 100d);

    public static readonly BindableProperty DrawerHeaderViewProperty = BindableProperty.Create(
        nameof(DrawerHeaderView), typeof(View), typeof(DrawerSettings), null);

    public static readonly BindableProperty DrawerContentViewProperty = BindableProperty.Create(
        nameof(DrawerContentView), typeof(View), typeof(DrawerSettings), null);

    public Transition Transition
    {
        get => (Transition)GetValue(TransitionProperty);
        set => SetValue(TransitionProperty, value);
    }

    public double DrawerWidth
    {
        get => (double)GetValue(DrawerWidthProperty);
        set => SetValue(DrawerWidthProperty, value);
    }

    public double DrawerHeaderHeight
    {
        get => (double)GetValue(DrawerHeaderHeightProperty);
        set => SetValue(DrawerHeaderHeightProperty, value);
    }

    public View DrawerHeaderView
    {
        get => (View)GetValue(DrawerHeaderViewProperty);
        set => SetValue(DrawerHeaderViewProperty, value);
    }

    public View DrawerContentView
    {
        get => (View)GetValue(DrawerContentViewProperty);
        set => SetValue(DrawerContentViewProperty, value);
    }
}
