// Stand-in for the iOS platform (the screen): what the page on top shows, as text lines, with each
// element named by its x:Name (the fields of the page and of the app's own controls).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace UIKit;

internal sealed class Shown
{
    public string Kind;
    public Element Element;
    public Element NameOwner;
    public string Text;
    public List<ItemRow> Rows;
}

internal sealed class ItemRow
{
    public object Item;
    public View View;
    public string Text;
    public bool Selected;
    public readonly List<(string Name, Element Element)> Named = new();
}

internal sealed class Screen
{
    static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new();

    readonly Dictionary<object, string> names = new(ReferenceEqualityComparer.Instance);
    readonly Dictionary<Element, string> finalNames = new(ReferenceEqualityComparer.Instance);
    readonly Dictionary<Element, Element> collapsed = new(ReferenceEqualityComparer.Instance);
    Element currentRoot;

    public string Header;
    public readonly List<Shown> Items = new();
    public readonly List<(string Name, Element Element)> Named = new();
    public readonly List<IScanCamera> Cameras = new();

    public static Screen Build()
    {
        var screen = new Screen();
        var popup = Host.TopPopup;
        var window = Host.Window;
        if (popup != null)
        {
            screen.Header = $"{popup.Popup.GetType().Name} (popup over {(popup.Owner ?? TopPage(window))?.GetType().Name})";
            screen.WalkRoot(popup.Popup, popup.Content());
        }
        else if (window == null)
            screen.Header = "(no window)";
        else
        {
            var modal = window.Navigation.ModalStack.LastOrDefault();
            var roots = new List<Page>();
            Visible(modal ?? window.Page, roots);
            var top = roots.LastOrDefault();
            screen.Header = top == null ? "(no page)" : top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : $" \"{top.Title}\"") + (modal != null ? " (modal)" : "");
            foreach (var page in roots)
                screen.WalkRoot(page, page);
        }
        screen.FinishNames();
        return screen;
    }

    public static Page TopPage(Window window)
    {
        if (window == null)
            return null;
        var roots = new List<Page>();
        Visible(window.Navigation.ModalStack.LastOrDefault() ?? window.Page, roots);
        return roots.LastOrDefault();
    }

    static void Visible(Page page, List<Page> roots)
    {
        switch (page)
        {
            case null:
                return;
            case NavigationPage navigation:
                Visible(navigation.CurrentPage, roots);
                return;
            case FlyoutPage flyout:
                if (flyout.IsPresented)
                    Visible(flyout.Flyout, roots);
                Visible(flyout.Detail, roots);
                return;
            case Shell shell:
                Visible(shell.CurrentPage, roots);
                return;
            case TabbedPage tabbed:
                Visible(tabbed.CurrentPage, roots);
                return;
            default:
                roots.Add(page);
                return;
        }
    }

    void WalkRoot(Element root, Element content)
    {
        currentRoot = root;
        Collect(root, "");
        if (content == root)
            foreach (var child in Children(root))
                Walk(child);
        else if (content != null)
            Walk(content);
    }

    static bool IsMaui(Type type) => type.Assembly.GetName().Name.StartsWith("Microsoft.Maui", StringComparison.Ordinal);

    static bool IsComponent(Element element) => !IsMaui(element.GetType());

    static string CleanFieldName(string name)
    {
        if (name.StartsWith('<'))
        {
            int end = name.IndexOf('>');
            if (end > 1)
                return name.Substring(1, end - 1);
        }
        return name;
    }

    /// <summary>Names the elements held in fields of a page, popup or app-own control.</summary>
    static void Collect(object component, string prefix, Dictionary<object, string> into)
    {
        for (var type = component.GetType(); type != null && type != typeof(object) && !IsMaui(type); type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType.IsValueType)
                    continue;
                object value;
                try { value = field.GetValue(component); }
                catch (Exception) { continue; }
                if (value is Element element && !ReferenceEquals(element, component) && !into.ContainsKey(element))
                    into[element] = prefix + CleanFieldName(field.Name);
            }
    }

    void Collect(object component, string prefix) => Collect(component, prefix, names);

    static IEnumerable<Element> Children(Element element) =>
        element is IVisualTreeElement tree ? tree.GetVisualChildren().OfType<Element>().ToList() : Enumerable.Empty<Element>();

    void Walk(Element element)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        names.TryGetValue(element, out string name);
        if (name != null)
            Named.Add((name, element));
        if (element is IScanCamera camera)
            Cameras.Add(camera);
        if (element != currentRoot && IsComponent(element))
            Collect(element, name != null ? name + "." : "");
        int start = Items.Count;
        if (Describe(element, out string kind, out string text, out var rows))
        {
            if (kind == "Label" && name == null && string.IsNullOrWhiteSpace(text))
                return;
            Items.Add(new Shown { Kind = kind, Element = element, NameOwner = element, Text = text, Rows = rows });
            return;
        }
        if (name != null && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            Items.Add(new Shown { Kind = "Tap", Element = element, NameOwner = element, Text = null });
        foreach (var child in Children(element))
            Walk(child);
        if (name != null && element is ContentView && IsComponent(element))
        {
            var controls = Items.Skip(start).Where(s => IsControl(s.Kind)).ToList();
            if (controls.Count == 1 && controls[0].NameOwner == controls[0].Element
                && (!names.TryGetValue(controls[0].Element, out var inner) || inner.StartsWith(name + ".", StringComparison.Ordinal)))
            {
                controls[0].NameOwner = element;
                collapsed[element] = controls[0].Element;
            }
        }
    }

    static bool IsControl(string kind) => kind is "Entry" or "Editor" or "Picker" or "DatePicker" or "CheckBox" or "Switch"
        or "RadioButton" or "Button" or "ImageButton" or "CollectionView";

    static string OneLine(string text) => (text ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');

    public static string LabelText(Label label) =>
        OneLine(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);

    /// <summary>A view with a bool IsChecked and a string Text that is not MAUI's own (e.g. UraniumUI's check box).</summary>
    public static bool IsCheckLike(Element element, out PropertyInfo isChecked, out PropertyInfo text)
    {
        isChecked = text = null;
        if (!IsComponent(element) || element is not View)
            return false;
        var type = element.GetType();
        isChecked = type.GetProperty("IsChecked", BindingFlags.Instance | BindingFlags.Public);
        text = type.GetProperty("Text", BindingFlags.Instance | BindingFlags.Public);
        return isChecked?.PropertyType == typeof(bool) && isChecked.CanWrite && text?.PropertyType == typeof(string);
    }

    public static bool IsRadioLike(Element element) => element is RadioButton || element.GetType().Name.Contains("Radio", StringComparison.Ordinal);

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : " [disabled]";

    bool Describe(Element element, out string kind, out string text, out List<ItemRow> rows)
    {
        rows = null;
        kind = text = null;
        if (IsCheckLike(element, out var isChecked, out var textProperty))
        {
            bool on = (bool)isChecked.GetValue(element);
            kind = IsRadioLike(element) ? "RadioButton" : "CheckBox";
            text = (kind == "RadioButton" ? (on ? "(x)" : "( )") : (on ? "[x]" : "[ ]")) + " " + OneLine((string)textProperty.GetValue(element)) + Disabled((VisualElement)element);
            return true;
        }
        switch (element)
        {
            case Label label:
                kind = "Label";
                text = LabelText(label);
                return true;
            case Entry entry:
                kind = "Entry";
                text = Quote(entry.Text, entry.Placeholder) + Disabled(entry);
                return true;
            case Editor editor:
                kind = "Editor";
                text = Quote(editor.Text, editor.Placeholder) + Disabled(editor);
                return true;
            case Picker picker:
                kind = "Picker";
                text = PickerText(picker) + Disabled(picker);
                return true;
            case DatePicker date:
                kind = "DatePicker";
                text = (date.Date is DateTime d ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "(none)") + Disabled(date);
                return true;
            case CheckBox check:
                kind = "CheckBox";
                text = (check.IsChecked ? "[x]" : "[ ]") + Disabled(check);
                return true;
            case Switch toggle:
                kind = "Switch";
                text = (toggle.IsToggled ? "on" : "off") + Disabled(toggle);
                return true;
            case RadioButton radio:
                kind = "RadioButton";
                text = (radio.IsChecked ? "(x) " : "( ) ") + ContentText(radio.Content) + Disabled(radio);
                return true;
            case Button button:
                kind = "Button";
                text = OneLine(button.Text) + Disabled(button);
                return true;
            case ImageButton imageButton:
                kind = "ImageButton";
                text = ((imageButton.Source as FileImageSource)?.File ?? "") + Disabled(imageButton);
                return true;
            case IScanCamera:
                kind = "Camera";
                return true;
            case ItemsView items:
                kind = "CollectionView";
                rows = Rows(items);
                text = rows.Count + " items" + Disabled(items);
                return true;
        }
        return false;
    }

    static string Quote(string text, string placeholder) =>
        "\"" + OneLine(text) + "\"" + (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(placeholder) ? $" ({OneLine(placeholder)})" : "");

    static string PickerText(Picker picker)
    {
        var control = (Microsoft.Maui.IPicker)picker;
        int count = control.GetCount();
        if (count == 0)
            return "(empty)";
        var parts = new List<string>();
        for (int i = 0; i < count; i++)
            parts.Add($"[{i}] {OneLine(control.GetItem(i))}" + (i == picker.SelectedIndex ? " *" : ""));
        return string.Join(", ", parts);
    }

    static string ContentText(object content) => content switch
    {
        null => "",
        string s => OneLine(s),
        Element e => string.Join(" ", ItemParts(e, null, null)),
        _ => OneLine(content.ToString()),
    };

    /// <summary>The items of a CollectionView: each made from its ItemTemplate, as there is no renderer.</summary>
    static List<ItemRow> Rows(ItemsView view)
    {
        var rows = new List<ItemRow>();
        var cache = itemViews.GetValue(view, _ => new Dictionary<object, View>());
        var current = new Dictionary<object, View>();
        var selected = view is SelectableItemsView selectable
            ? (selectable.SelectionMode == SelectionMode.Multiple ? selectable.SelectedItems?.ToList() ?? new List<object>() : new List<object> { selectable.SelectedItem })
            : new List<object>();
        // Every item gets a view, not only those on screen, unlike a UIKit collection view, which
        // makes cells only for visible rows and reuses them.
        foreach (var item in Flatten(view))
        {
            if (item == null)
                continue;
            if (!current.TryGetValue(item, out var itemView) && !cache.TryGetValue(item, out itemView))
                itemView = CreateItemView(view, item);
            current[item] = itemView;
            var row = new ItemRow { Item = item, View = itemView, Selected = selected.Any(s => Equals(s, item)) };
            var rowNames = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            if (NameScope.GetNameScope(itemView) is NameScope scope
                && typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is Dictionary<string, object> scoped)
                foreach (var pair in scoped)
                    rowNames.TryAdd(pair.Value, pair.Key);
            row.Text = string.Join(" | ", ItemParts(itemView, rowNames, row));
            rows.Add(row);
        }
        foreach (var stale in cache.Where(p => !current.ContainsKey(p.Key)).ToList())
            view.RemoveLogicalChild(stale.Value);
        cache.Clear();
        foreach (var pair in current)
            cache[pair.Key] = pair.Value;
        return rows;
    }

    static IEnumerable<object> Flatten(ItemsView view)
    {
        if (view.ItemsSource is not IEnumerable source)
            yield break;
        bool grouped = view is GroupableItemsView { IsGrouped: true };
        foreach (var item in source)
        {
            // Groups are flattened to their items with no header or footer rows, unlike a grouped
            // CollectionView, which shows GroupHeaderTemplate and GroupFooterTemplate.
            if (grouped && item is IEnumerable group && item is not string)
            {
                foreach (var inner in group)
                    yield return inner;
            }
            else
                yield return item;
        }
    }

    static View CreateItemView(ItemsView view, object item)
    {
        var template = view.ItemTemplate;
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, view);
        object content = template?.CreateContent();
        var itemView = content as View ?? new Label { Text = item.ToString() };
        itemView.BindingContext = item;
        view.AddLogicalChild(itemView);
        return itemView;
    }

    static List<string> ItemParts(Element element, Dictionary<object, string> rowNames, ItemRow row)
    {
        var parts = new List<string>();
        ItemWalk(element, parts, rowNames, row);
        return parts;
    }

    static void ItemWalk(Element element, List<string> parts, Dictionary<object, string> rowNames, ItemRow row)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        string name = null;
        if (rowNames != null)
        {
            rowNames.TryGetValue(element, out name);
            if (name != null)
                row.Named.Add((name, element));
            if (IsComponent(element))
                Collect(element, name != null ? name + "." : "", rowNames);
        }
        if (IsCheckLike(element, out var isChecked, out var text))
        {
            bool on = (bool)isChecked.GetValue(element);
            parts.Add((IsRadioLike(element) ? (on ? "(x)" : "( )") : (on ? "[x]" : "[ ]")) + " " + OneLine((string)text.GetValue(element)));
            return;
        }
        switch (element)
        {
            case Label label:
                if (!string.IsNullOrEmpty(label.Text) || label.FormattedText != null)
                    parts.Add(LabelText(label));
                return;
            case Button button:
                parts.Add("[" + OneLine(button.Text) + "]");
                return;
            case Entry entry:
                parts.Add("\"" + OneLine(entry.Text) + "\"");
                return;
            case Editor editor:
                parts.Add("\"" + OneLine(editor.Text) + "\"");
                return;
            case CheckBox check:
                parts.Add(check.IsChecked ? "[x]" : "[ ]");
                return;
            case Switch toggle:
                parts.Add(toggle.IsToggled ? "on" : "off");
                return;
            case Picker picker:
                parts.Add(picker.SelectedIndex >= 0 ? OneLine(((Microsoft.Maui.IPicker)picker).GetItem(picker.SelectedIndex)) : "(none)");
                return;
            case ItemsView:
                return;
        }
        foreach (var child in Children(element))
            ItemWalk(child, parts, rowNames, row);
    }

    /// <summary>Duplicate names get #0, #1, ... in screen order.</summary>
    void FinishNames()
    {
        foreach (var group in Named.GroupBy(n => n.Name))
        {
            var list = group.ToList();
            for (int i = 0; i < list.Count; i++)
                finalNames[list[i].Element] = list.Count == 1 ? list[i].Name : $"{list[i].Name}#{i}";
        }
        for (int i = 0; i < Named.Count; i++)
            Named[i] = (finalNames[Named[i].Element], Named[i].Element);
    }

    public string NameOf(Element element) => element != null && finalNames.TryGetValue(element, out var name) ? name : null;

    /// <summary>The element a command names: by x:Name (also the last part of a dotted name), else a button by its text.</summary>
    public Element Find(string name)
    {
        var found = Named.FirstOrDefault(n => n.Name == name).Element
            ?? Named.FirstOrDefault(n => n.Name.EndsWith("." + name, StringComparison.Ordinal)).Element
            ?? Named.FirstOrDefault(n => n.Name.StartsWith(name + "#", StringComparison.Ordinal)).Element
            ?? Items.FirstOrDefault(s => s.Element is Button button && button.Text == name)?.Element;
        return found != null && collapsed.TryGetValue(found, out var inner) ? inner : found;
    }

    public (Shown View, ItemRow Row, Element Element) FindInItem(string name, int index)
    {
        foreach (var shown in Items.Where(s => s.Rows != null && index < s.Rows.Count))
        {
            var row = shown.Rows[index];
            var element = row.Named.FirstOrDefault(n => n.Name == name).Element
                ?? row.Named.FirstOrDefault(n => n.Name.EndsWith("." + name, StringComparison.Ordinal)).Element
                ?? (name.LastIndexOf('#') is int hash and > 0 && int.TryParse(name[(hash + 1)..], out int k)
                    ? row.Named.Where(n => n.Name == name[..hash]).Select(n => n.Element).ElementAtOrDefault(k) : null)
                ?? FindButtonByText(row.View, name);
            if (element != null)
                return (shown, row, element);
        }
        return default;
    }

    static Element FindButtonByText(Element element, string text)
    {
        if (element is Button button)
            return button.Text == text ? button : null;
        if (IsCheckLike(element, out _, out var caption))
            return (string)caption.GetValue(element) == text ? element : null;
        return Children(element).Select(c => FindButtonByText(c, text)).FirstOrDefault(e => e != null);
    }

    public string Render(IEnumerable<string> messages, IEnumerable<string> questions)
    {
        var text = new StringBuilder();
        text.Append("== ").Append(Header).Append(" ==\n");
        foreach (var shown in Items)
        {
            string name = NameOf(shown.NameOwner);
            string head = name == null ? shown.Kind : shown.Kind + " " + name;
            text.Append(head);
            if (shown.Text != null)
                text.Append(": ").Append(shown.Text);
            text.Append('\n');
            if (shown.Rows != null)
                for (int i = 0; i < shown.Rows.Count; i++)
                    text.Append(head).Append(" [").Append(i).Append("]: ").Append(shown.Rows[i].Text).Append(shown.Rows[i].Selected ? " *" : "").Append('\n');
        }
        foreach (var line in messages)
            text.Append(line).Append('\n');
        foreach (var line in questions)
            text.Append(line).Append('\n');
        return text.ToString();
    }
}
