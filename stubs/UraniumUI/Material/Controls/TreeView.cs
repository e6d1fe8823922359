// Stand-in for the package UraniumUI.Material: a tree that shows each item's Name and, when expanded, its Children.
using System.Collections;
using System.Collections.Specialized;

namespace UraniumUI.Material.Controls;

/// <summary>
/// Each item's Name and Children are fixed names in this stub, whereas UraniumUI's TreeView takes
/// them from its ItemTemplate and ChildrenBinding, which do not exist here.
/// </summary>
public class TreeView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IList), typeof(TreeView), null,
        propertyChanged: (b, o, n) => ((TreeView)b).roots.Source = (IList)n);

    readonly TreeViewBranch roots = new();

    public TreeView()
    {
        Content = roots;
    }

    public IList ItemsSource
    {
        get => (IList)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }
}

sealed class TreeViewBranch : VerticalStackLayout
{
    IEnumerable source;

    public IEnumerable Source
    {
        get => source;
        set
        {
            if (source is INotifyCollectionChanged oldSource)
                oldSource.CollectionChanged -= OnSourceChanged;
            source = value;
            if (source is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += OnSourceChanged;
            Rebuild();
        }
    }

    void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
        {
            for (int i = 0; i < e.NewItems.Count; i++)
                Insert(e.NewStartingIndex + i, new TreeViewNode(e.NewItems[i]));
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
        {
            for (int i = 0; i < e.OldItems.Count; i++)
            {
                ((TreeViewNode)this[e.OldStartingIndex]).Detach();
                RemoveAt(e.OldStartingIndex);
            }
        }
        else
        {
            Rebuild();
        }
    }

    void Rebuild()
    {
        foreach (TreeViewNode node in Children)
            node.Detach();
        Clear();
        if (source != null)
            foreach (var item in source)
                Add(new TreeViewNode(item));
    }
}

sealed class TreeViewNode : VerticalStackLayout
{
    readonly TreeViewBranch children = new() { Margin = new Thickness(24, 0, 0, 0), IsVisible = false };
    readonly Button expander = new() { Text = "▸", Padding = 0, WidthRequest = 32, IsVisible = false };

    public TreeViewNode(object item)
    {
        BindingContext = item;
        var label = new Label { VerticalOptions = LayoutOptions.Center };
        label.SetBinding(Label.TextProperty, "Name");

        expander.Clicked += (s, e) => IsExpanded = !IsExpanded;
        children.ChildAdded += (s, e) => expander.IsVisible = true;
        children.ChildRemoved += (s, e) => expander.IsVisible = children.Count > 0;
        children.Source = item?.GetType().GetProperty("Children")?.GetValue(item) as IEnumerable;

        Add(new HorizontalStackLayout { Spacing = 4, Children = { expander, label } });
        Add(children);
    }

    public bool IsExpanded
    {
        get => children.IsVisible;
        set
        {
            children.IsVisible = value;
            expander.Text = value ? "▾" : "▸";
        }
    }

    public void Detach() => children.Source = null;
}
