// Stand-in for the package Syncfusion.Maui.NavigationDrawer: how the drawer comes in.
namespace Syncfusion.Maui.NavigationDrawer;

public enum Transition
{
    SlideOnTop,
    Push,
    Reveal,
}
