// Stand-in for the package UraniumUI.Material: a stack of radio buttons of which only one is checked.
namespace UraniumUI.Material.Controls;

public class RadioButtonGroupView : VerticalStackLayout
{
    internal void Select(RadioButton selected)
    {
        foreach (var button in Children.OfType<RadioButton>())
            if (button != selected)
                button.IsChecked = false;
    }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        if (child is RadioButton { IsChecked: true } button)
            Select(button);
    }
}
