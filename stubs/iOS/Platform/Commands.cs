// Stand-in for the iOS platform (touch and keyboard input): the user's commands, acted out on the
// controls of the screen as a finger or keyboard would.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace UIKit;

internal sealed class Command
{
    public string Verb;
    public string Rest;

    public static Command Parse(string line)
    {
        line = (line ?? "").Trim();
        int space = line.IndexOf(' ');
        return new Command
        {
            Verb = (space < 0 ? line : line[..space]).ToLowerInvariant(),
            Rest = space < 0 ? "" : line[(space + 1)..].Trim(),
        };
    }

    /// <summary>The next word, or a "quoted text".</summary>
    public string Next()
    {
        if (Rest.Length == 0)
            throw new CommandException($"{Verb}: a name is missing");
        string word;
        if (Rest[0] == '"' && Rest.IndexOf('"', 1) is int end and > 0)
        {
            word = Rest[1..end];
            Rest = Rest[(end + 1)..].Trim();
        }
        else
        {
            int space = Rest.IndexOf(' ');
            word = space < 0 ? Rest : Rest[..space];
            Rest = space < 0 ? "" : Rest[(space + 1)..].Trim();
        }
        return word;
    }

    public string Text() => Rest.Length >= 2 && Rest[0] == '"' && Rest[^1] == '"' ? Rest[1..^1] : Rest;

    public int Number()
    {
        string word = Next();
        return int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) && n >= 0
            ? n : throw new CommandException($"{Verb}: \"{word}\" is not an index");
    }

    public int? OptionalNumber() => Rest.Length > 0 ? Number() : null;
}

internal static class Commands
{
    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

    /// <summary>Runs on the main thread; returns work for a device that runs off it (the camera).</summary>
    public static Action Run(Command command)
    {
        if (Host.HasQuestion && command.Verb is "type" or "tap" or "check" or "pick" or "date" or "select" or "scan")
            throw new CommandException("a dialog is waiting: answer it (answer TEXT) or cancel it (back)");
        var screen = Screen.Build();
        switch (command.Verb)
        {
            case "show":
                return null;
            case "type":
            {
                string name = command.Next();
                Type(FindTyped(screen, name, command), name, command.Text());
                return null;
            }
            case "tap":
            {
                string name = command.Next();
                Tap(Find(screen, name, command.OptionalNumber()), name);
                return null;
            }
            case "check":
            {
                string name = command.Next();
                Check(Find(screen, name, command.OptionalNumber()), name);
                return null;
            }
            case "pick":
            {
                string name = command.Next();
                Pick(Find(screen, name, null), name, command.Number());
                return null;
            }
            case "date":
            {
                string name = command.Next();
                SetDate(Find(screen, name, null), name, command.Text());
                return null;
            }
            case "select":
            {
                string name = command.Next();
                Select(screen, Find(screen, name, null), name, command.Number());
                return null;
            }
            case "scan":
                return Scan(screen, command.Text());
            case "answer":
                Host.Answer(command.Text());
                return null;
            case "back":
                Back();
                return null;
            default:
                throw new CommandException($"unknown command \"{command.Verb}\" (show, type, tap, pick, check, date, select, scan, answer, back, quit)");
        }
    }

    static Element Find(Screen screen, string name, int? index)
    {
        if (index is int i)
            return screen.FindInItem(name, i).Element ?? screen.Find($"{name}#{i}")
                ?? throw new CommandException($"no element \"{name}\" in item {i} on the screen");
        return screen.Find(name) ?? throw new CommandException($"no element \"{name}\" on the screen");
    }

    /// <summary>type NAME INDEX TEXT: NAME inside CollectionView item INDEX, when there is one; else type NAME TEXT.</summary>
    static Element FindTyped(Screen screen, string name, Command command)
    {
        string[] words = command.Rest.Split(' ', 2);
        if (words.Length == 2 && int.TryParse(words[0], NumberStyles.None, CultureInfo.InvariantCulture, out int i)
            && screen.FindInItem(name, i).Element is Element inItem)
        {
            command.Rest = words[1].Trim();
            return inItem;
        }
        return Find(screen, name, null);
    }

    static void EnsureEnabled(Element element, string name)
    {
        if (element is VisualElement visual && !visual.IsEnabled)
            throw new CommandException($"{name} is disabled");
    }

    static void Type(Element element, string name, string text)
    {
        EnsureEnabled(element, name);
        switch (element)
        {
            case Entry entry:
                if (entry.IsReadOnly)
                    throw new CommandException($"{name} is read-only");
                // The text arrives in one step, so TextChanged fires once, and Completed follows
                // at once; on a device the entry first gets focus, the text changes with each
                // keystroke and Completed waits for Return, while here no Focused or Unfocused
                // event is raised.
                entry.Text = entry.MaxLength >= 0 && text.Length > entry.MaxLength ? text[..entry.MaxLength] : text;
                ((IEntry)entry).Completed();
                break;
            case Editor editor:
                if (editor.IsReadOnly)
                    throw new CommandException($"{name} is read-only");
                editor.Text = editor.MaxLength >= 0 && text.Length > editor.MaxLength ? text[..editor.MaxLength] : text;
                ((IEditor)editor).Completed();
                break;
            default:
                throw new CommandException($"{name} is no Entry or Editor");
        }
    }

    static void Tap(Element element, string name)
    {
        EnsureEnabled(element, name);
        switch (element)
        {
            case Button:
            case ImageButton:
                var button = (IButton)element;
                button.Pressed();
                button.Released();
                button.Clicked();
                return;
            case CheckBox:
            case RadioButton:
            case Switch:
                Check(element, name);
                return;
        }
        if (Screen.IsCheckLike(element, out _, out _))
        {
            Check(element, name);
            return;
        }
        for (var current = element; current != null; current = current.Parent)
        {
            if (current is not View view)
                continue;
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count == 0)
                continue;
            // Each tap recognizer fires once, whatever its NumberOfTapsRequired, whereas on a
            // device a recognizer that needs two taps waits for a double tap.
            foreach (var tap in taps)
                sendTapped.Invoke(tap, new object[] { view, null });
            return;
        }
        throw new CommandException($"{name} cannot be tapped");
    }

    static void Check(Element element, string name)
    {
        EnsureEnabled(element, name);
        switch (element)
        {
            case CheckBox check:
                check.IsChecked = !check.IsChecked;
                return;
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                return;
            case RadioButton radio:
                radio.IsChecked = true;
                return;
        }
        if (Screen.IsCheckLike(element, out var isChecked, out _))
        {
            isChecked.SetValue(element, Screen.IsRadioLike(element) || !(bool)isChecked.GetValue(element));
            return;
        }
        throw new CommandException($"{name} is no CheckBox, Switch or RadioButton");
    }

    static void Pick(Element element, string name, int index)
    {
        EnsureEnabled(element, name);
        if (element is not Picker picker)
            throw new CommandException($"{name} is no Picker");
        int count = ((IPicker)picker).GetCount();
        if (index >= count)
            throw new CommandException($"{name} has {count} items, no item {index}");
        // The item is set directly, without the picker list a device shows.
        picker.SelectedIndex = index;
    }

    static void SetDate(Element element, string name, string text)
    {
        EnsureEnabled(element, name);
        if (element is not DatePicker picker)
            throw new CommandException($"{name} is no DatePicker");
        if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            throw new CommandException($"date: \"{text}\" is not yyyy-MM-dd");
        // The date is set directly, without the date wheel a device shows.
        picker.Date = date;
    }

    static void Select(Screen screen, Element element, string name, int index)
    {
        EnsureEnabled(element, name);
        if (element is not SelectableItemsView view)
            throw new CommandException($"{name} is no CollectionView");
        var rows = screen.Items.First(s => s.Element == element).Rows;
        if (index >= rows.Count)
            throw new CommandException($"{name} has {rows.Count} items, no item {index}");
        object item = rows[index].Item;
        switch (view.SelectionMode)
        {
            case SelectionMode.None:
                throw new CommandException($"{name} has SelectionMode None");
            case SelectionMode.Single:
                view.SelectedItem = item;
                break;
            default:
                if (view.SelectedItems.Contains(item))
                    view.SelectedItems.Remove(item);
                else
                    view.SelectedItems.Add(item);
                break;
        }
    }

    static Action Scan(Screen screen, string code)
    {
        if (string.IsNullOrEmpty(code))
            throw new CommandException("scan: a code is missing");
        var cameras = screen.Cameras.ToList();
        if (cameras.Count == 0)
            throw new CommandException("no camera on the screen");
        // Each scan raises one detection per camera view, and the view's Options do not filter the
        // code, whereas a real camera keeps reporting a code of an allowed format for as long as
        // it stays in view.
        return () =>
        {
            var threads = cameras.Select(camera => new Thread(() =>
            {
                try { camera.Detect(code); }
                catch (Exception ex) { Host.ReportException(ex); }
            }) { IsBackground = true, Name = "Camera" }).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join(TimeSpan.FromSeconds(30)));
        };
    }

    /// <summary>
    /// An iPhone has no system back button; this command dismisses a dialog or popup, or else
    /// offers the press to the top modal page (popping it when unhandled) or to the window's page.
    /// </summary>
    static void Back()
    {
        if (Host.CancelQuestion())
            return;
        var popup = Host.TopPopup;
        if (popup != null)
        {
            popup.Dismiss?.Invoke();
            return;
        }
        var window = Host.Window;
        if (window == null)
            return;
        var modal = window.Navigation.ModalStack.LastOrDefault();
        if (modal != null)
        {
            if (!modal.SendBackButtonPressed())
                Observe(window.Navigation.PopModalAsync());
            return;
        }
        window.Page?.SendBackButtonPressed();
    }

    static void Observe(Task task) =>
        task.ContinueWith(t => Host.ReportException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
}
