// Stand-in for the iOS platform (UIAlertController): DisplayAlert, DisplayActionSheet and
// DisplayPrompt shown as a screen line and answered by the user.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace UIKit;

internal static class Dialogs
{
    static string Part(string text) => string.IsNullOrEmpty(text) ? "" : text.Replace('\n', ' ').Replace("\r", "");

    static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => $" [{b}]"));

    static bool Same(string button, string answer) => string.Equals(button?.Trim(), answer?.Trim(), StringComparison.OrdinalIgnoreCase);

    static Func<string, string> OneOf(params string[] buttons)
    {
        var choices = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
        return answer => choices.Any(c => Same(c, answer)) ? null : $"answer one of:{Buttons(choices.ToArray())}";
    }

    public static async Task<bool> Alert(Page page, AlertArguments arguments)
    {
        string answer = await Host.Ask($"Alert: {Part(arguments.Title)} | {Part(arguments.Message)}{Buttons(arguments.Accept, arguments.Cancel)}",
            OneOf(arguments.Accept, arguments.Cancel), arguments.Cancel);
        return answer != null && !string.IsNullOrEmpty(arguments.Accept) && Same(arguments.Accept, answer);
    }

    public static async Task<string> ActionSheet(Page page, ActionSheetArguments arguments)
    {
        var buttons = (arguments.Buttons ?? Enumerable.Empty<string>()).Append(arguments.Destruction).Append(arguments.Cancel).ToArray();
        string answer = await Host.Ask($"ActionSheet: {Part(arguments.Title)}{Buttons(buttons)}", OneOf(buttons), arguments.Cancel);
        return buttons.FirstOrDefault(b => b != null && Same(b, answer)) ?? answer;
    }

    public static Task<string> Prompt(Page page, PromptArguments arguments)
    {
        string initial = string.IsNullOrEmpty(arguments.InitialValue) ? "" : $" \"{arguments.InitialValue}\"";
        // Unlike the iOS text field, which stops typing at MaxLength, a longer answer is rejected
        // here with an error text; the requested keyboard is ignored.
        return Host.Ask($"Prompt: {Part(arguments.Title)} | {Part(arguments.Message)}{Buttons(arguments.Accept, arguments.Cancel)}{initial}",
            answer => arguments.MaxLength >= 0 && answer.Length > arguments.MaxLength ? $"at most {arguments.MaxLength} characters" : null, null);
    }
}
