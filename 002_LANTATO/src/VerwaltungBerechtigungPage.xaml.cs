/*
 * Lets the user pick a group, edit its name and its per-kind read and write permissions, and save
 * them as a changed or new group. The constructor builds one display row per permission kind from
 * the shell's description table. Picking a group clears the rows and refills them from the
 * database. Saving writes the name first, then the permissions, then resets the form. The buttons
 * are disabled for the admin group and otherwise follow the shell's Änderbar value.
 */
using System.Linq;

namespace LANTATO;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VerwaltungBerechtigungPage : ContentView
{
  private AppShell MainInstance;
  private Datenbank DB;
  /// <summary>
  /// An empty string means no group is selected; ButtonSpeichern_Clicked refuses to save in that
  /// case.
  /// </summary>
  private string GewählteID = "";
  private BerechtigungsAnzeigeListe BAL = new();

  public VerwaltungBerechtigungPage()
  {
    MainInstance = AppShell.Instance;
    DB = MainInstance.DB;
    InitializeComponent();

    PickerGruppe.ItemsSource = MainInstance.GruppenNamen;
    CollectionViewListe.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = BAL.Liste });
    foreach (AppShell.BerechtigungArt art in MainInstance.BerechtigungBeschreibung.Keys)
    {
      BerechtigungBeschreibung bb = MainInstance.BerechtigungBeschreibung[art];
      // A permission kind offers read or write only when its description text for that access is
      // non-empty.
      BAL.Liste.Add(new() { Art = art, ArtText = art.ToString(), Name = bb.Name, Beschreibung = bb.Beschreibung, TextR = bb.R, TextW = bb.W, VerfügbarR = bb.R.Length > 0, VerfügbarW = bb.W.Length > 0 });
    }

    GridHaupt.BindingContext = MainInstance.BindingVerwaltungBerechtigung;
    AktivierungSpeichern(false);
  }

  private void AktivierungSpeichern(bool adminGruppe)
  {
    if (adminGruppe)
    {
      ButtonNeu.IsEnabled = false;
      ButtonSpeichern.IsEnabled = false;
    }
    else
    {
      // Rebinding makes the buttons follow Änderbar again after an admin group had set them to
      // false.
      ButtonNeu.SetBinding(IsEnabledProperty, new Binding() { Source = MainInstance.BindingVerwaltungBerechtigung.Änderbar });
      ButtonSpeichern.SetBinding(IsEnabledProperty, new Binding() { Source = MainInstance.BindingVerwaltungBerechtigung.Änderbar });
    }
  }

  private void Zurücksetzen()
  {
    GewählteID = "";
    AktivierungSpeichern(false);
    foreach (BerechtigungsAnzeige ba in BAL.Liste)
    {
      ba.ErlaubtR = false;
      ba.ErlaubtW = false;
    }
  }

  private void Speichern(bool neu)
  {
    if (MainInstance.KontrollePflichtfelder(new List<View> { EntryName }))
    {
      bool erfolgreich = false;
      if (neu)
      {
        erfolgreich = DB.HinzuGruppe(EntryName.Text, out int id);
        // The new id becomes the selection, so the permissions below are stored under the new
        // group.
        if (erfolgreich) GewählteID = id.ToString();
      }
      else
      {
        erfolgreich = DB.ÄndernGruppe(GewählteID, EntryName.Text);
      }

      if (erfolgreich)
      {
        // Permissions are written only after the group itself was saved, so a failure here leaves
        // the group stored without them.
        if (DB.HinzuGruppeBerechtigung(GewählteID, BAL.Liste))
        {
          MainInstance.AnzeigeNachrichtKurz("Gespeichert");
          MainInstance.AktualisiereVerwaltung(true);
          // With a group selected, the picker is reset; otherwise the form is cleared directly.
          if (PickerGruppe.SelectedIndex > 0)
          {
            PickerGruppe.Zurücksetzen();
            EntryName.Text = "";
          }
          else
          {
            Zurücksetzen();
            EntryName.Text = "";
          }
        }
        else
        {
          MainInstance.AnzeigeNachrichtLang("Gruppe gepeichert, aber Berechtigungen konnten nicht gespeichert werden");
        }
      }
      else
      {
        MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen");
      }
    }
  }

  private void PickerGruppe_SelectedIndexChanged(object sender, EventArgs e)
  {
    Zurücksetzen();
    int index = PickerGruppe.SelectedIndex;
    if (index >= 0)
    {
      // Ids are taken at the picker index, but names are shifted by one when the placeholder
      // option is shown, e.g. index 2 reads name 3.
      GewählteID = MainInstance.GruppenIDs[index];
      AktivierungSpeichern(GewählteID == Datenbank.GruppeAdmin);
      EntryName.Text = MainInstance.GruppenNamen[index + (PickerGruppe.OptionBitteAuswählen ? 1 : 0)];

      foreach (List<string> eintrag in DB.HolenBerechtigungByGruppe(GewählteID))
      {
        AppShell.BerechtigungArt art = (AppShell.BerechtigungArt)Enum.Parse(typeof(AppShell.BerechtigungArt), eintrag[DB.IndexGruppenBerechtigungArt]);
        // First throws if the database returns a kind that has no display row.
        BerechtigungsAnzeige ba = BAL.Liste.First(x => x.Art == art);
        // Only "1" grants access; any other stored value leaves it unchecked.
        ba.ErlaubtR = eintrag[DB.IndexGruppenBerechtigungR] == "1";
        ba.ErlaubtW = eintrag[DB.IndexGruppenBerechtigungW] == "1";
      }
    }
  }

  private void ButtonSpeichern_Clicked(object sender, EventArgs e)
  {
    if (GewählteID.Length > 0)
    {
      Speichern(false);
    }
    else
    {
      MainInstance.AnzeigeNachrichtLang("Es wurde keine Gruppe ausgewählt.");
    }
  }

  private void ButtonNeu_Clicked(object sender, EventArgs e)
  {
    Speichern(true);
  }

  private void CheckBoxViewR_ButtonKlickEvent(object sender, EventArgs e)
  {
    CheckBoxViewButtonKlickEvent(sender as UraniumUI.Material.Controls.CheckBox, false, 4);
  }

  private void CheckBoxViewW_ButtonKlickEvent(object sender, EventArgs e)
  {
    CheckBoxViewButtonKlickEvent(sender as UraniumUI.Material.Controls.CheckBox, true, 3);
  }

  private void CheckBoxViewButtonKlickEvent(UraniumUI.Material.Controls.CheckBox cbvAusgang, bool w, int index)
  {
    // The read handler acts only on unchecking (w false) and the write handler only on checking (w
    // true); the change is copied to the grid child at the given index.
    bool b = cbvAusgang.IsChecked;
    if (b == w)
    {
      if (cbvAusgang.Parent is Grid grid)
      {
        // The first grid child is assumed to be the label holding the enum name.
        if (grid.Children[0] is Label label)
        {
          AppShell.BerechtigungArt art = (AppShell.BerechtigungArt)Enum.Parse(typeof(AppShell.BerechtigungArt), label.Text);
          // Coupling applies only to kinds marked ReadWrite, and only to a visible partner
          // checkbox.
          if (MainInstance.BerechtigungBeschreibung[art].ReadWrite)
          {
            if (grid.Children[index] is UraniumUI.Material.Controls.CheckBox cbv && cbv.IsVisible)
            {
              cbv.IsChecked = b;
            }
          }
        }
      }
    }
  }

  private void ContentView_Loaded(object sender, EventArgs e)
  {
    // Resets the picker on load only when nothing is selected yet, keeping an existing selection.
    if (PickerGruppe.SelectedIndex < 0) PickerGruppe.Zurücksetzen(true);
  }

}
