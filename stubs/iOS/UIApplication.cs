// Stand-in for the iOS platform (UIKit.UIApplication): UIApplication.Main does the platform's part of
// the start (main loop and dispatcher, device, window, dialogs) and then runs the main loop; the screen
// is text and the user types commands.
//
// Commands, one a line (standard input, AppDriver.Input or AppDriver.Send). Each runs on the main
// thread; then the platform waits until the app is idle (main loop quiet for AppDriver.QuietTime, or
// a dialog waiting) and prints the screen. While a dialog waits, only answer, back, show and quit work.
//   show                  print the screen again
//   type NAME TEXT        Entry/Editor: Text = TEXT (TextChanged), then Completed; "TEXT" may be quoted
//   type NAME INDEX TEXT  the same for NAME inside CollectionView item INDEX (NAME#k: its k-th NAME there)
//   tap NAME [INDEX]      Button/ImageButton: Pressed, Released, Clicked + Command; CheckBox, Switch,
//                         RadioButton: as check; any other view: its (or a parent's) TapGestureRecognizer.
//                         NAME may also be a button's text (in an item also a check box's). With INDEX:
//                         NAME inside CollectionView item INDEX, else the duplicate NAME#INDEX
//   check NAME [INDEX]    CheckBox/Switch: toggle; RadioButton: on; any view with bool IsChecked and
//                         string Text (UraniumUI): toggle, on for a radio button
//   pick NAME INDEX       Picker.SelectedIndex = INDEX
//   date NAME yyyy-MM-dd  DatePicker.Date (DateSelected)
//   select NAME INDEX     CollectionView: SelectedItem = item INDEX; Multiple: add to/remove from SelectedItems
//   scan CODE             every camera on the screen detects CODE, on a camera thread
//   answer TEXT           the dialog on top: alert/action sheet: a button's text; prompt: the text;
//                         file picker: a path (empty: cancelled)
//   back                  cancels the dialog on top, else closes the popup, else the back button:
//                         OnBackButtonPressed of the modal/window page, which pops unless handled
//   quit                  ends UIApplication.Main
// NAME is an x:Name: a field of the page (popup) or of an app-own control inside, read OUTER.INNER; an
// app-own ContentView with a single control lends it its name; duplicates read NAME#0, NAME#1, ...
//
// Screen: "== TopPage \"Title\" ==" (or "(modal)", "Popup (popup over Page)"), a line per visible element:
//   Label LabelVerein: Mein Club          Entry EntryBenutzer: "adm"        Editor E: "text"
//   Picker PickerRaum: [0] a, [1] b *     DatePicker D: 2025-03-01          CheckBox C: [x] (Text)
//   Switch S: on                          RadioButton R: (x) Text           Button ButtonLoginOK: Anmelden
//   ImageButton I: file.png               Camera CBRV                       Tap NAME (named tappable view)
//   CollectionView CV: 2 items, then CollectionView CV [0]: label | label | [button] * (selected)
// ("[disabled]" marks disabled controls; unnamed elements print without a name), then the messages since
// the last screen (Toast:, Browser:, Drucker:, Gespeichert:, Exception:, Error:), then the waiting
// dialogs (Alert: Titel | Nachricht [OK], ActionSheet: Titel [a] [b], Prompt: ..., FilePicker: ...).
//
// In-process driver (UIKit.AppDriver; one program per process, restartable after Quit):
//   string Start(Type appDelegateType, params string[] args)   UIApplication.Main on a new main thread
//   string Start(Action main)                                   e.g. the app's Program.Main by reflection
//   string Send(string command)        string Screen()          string WaitFor(string text, TimeSpan? timeout = null)
//   void OnMainThread(Action action)   T OnMainThread<T>(Func<T> func)          void Quit()
//   bool IsRunning; TimeSpan QuietTime, MaxWait; TextReader Input; TextWriter Output
//   IReadOnlyList<string> Messages, Toasts, PrintedFiles, Errors
// Folders: app data = $LANTATO_DATEN, else "Daten" beside the binaries (cache: its "Cache"); beside it
// "Drucker" (printed copies) and "Dateien" (FileSaver); app package files = the binaries' folder.
namespace UIKit;

public class UIApplication
{
    UIApplication()
    {
    }

    public static void Main(string[] args, Type principalClass, Type delegateClass) => Host.Run(delegateClass);
}
