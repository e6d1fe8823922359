// Stand-in for the package UraniumUI.Material: the Material style classes the app names in StyleClass.
namespace UraniumUI.Material.Resources;

/// <summary>
/// Only these four style classes exist in this stub; the UraniumUI resource defines many more
/// styles, so any other StyleClass name has no effect here.
/// </summary>
public class StyleResource : ResourceDictionary
{
    static readonly Color Primary = Color.FromArgb("#6750A4");
    static readonly Color SecondaryContainer = Color.FromArgb("#E8DEF8");

    public StyleResource()
    {
        Add(new Style(typeof(Button))
        {
            Class = "FilledButton",
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Primary },
                new Setter { Property = Button.TextColorProperty, Value = Colors.White },
            },
        });
        Add(new Style(typeof(BoxView))
        {
            Class = "Divider",
            Setters =
            {
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d },
                new Setter { Property = BoxView.ColorProperty, Value = Colors.Grey },
            },
        });
        Add(new Style(typeof(VisualElement))
        {
            Class = "Elevation5",
            ApplyToDerivedTypes = true,
            Setters =
            {
                new Setter { Property = VisualElement.ShadowProperty, Value = new Shadow { Brush = Brush.Black, Opacity = 0.3f, Radius = 8, Offset = new Point(0, 4) } },
            },
        });
        Add(new Style(typeof(VisualElement))
        {
            Class = "SecondaryContainer",
            ApplyToDerivedTypes = true,
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = SecondaryContainer },
            },
        });
    }
}
