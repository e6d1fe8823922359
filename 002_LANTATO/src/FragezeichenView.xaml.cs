/*
 * Provides a help button control whose text depends on the page that hosts it. The hosting page
 * sets Seite, either directly or through a one-way binding. When the button is clicked, the
 * current Seite value selects a text from HilfeText, and that text is handed to a new HilfePage,
 * which is pushed onto the navigation stack. The lookup happens at click time rather than at
 * construction, so changing Seite after the control is created takes effect on the next click
 * without any extra wiring. The help strings contain HTML tags such as ul, li, br, b and i, and
 * are passed on unchanged.
 */
using LANTATO;

namespace LANTATO;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

public partial class FragezeichenView : ContentView
{
    /// <summary>
    /// Backing store for Seite, created with the Maui BindableProperty system. Its default is
    /// Verfügbarkeit, so a control placed without setting Seite opens the Verfügbarkeit help text.
    /// OneWay mode means a binding only flows from the source into this property; changes made
    /// inside the control are not written back to the binding source. The value type is the nested
    /// Seiten enum, so a binding source must supply a Seiten value or something a converter turns
    /// into one.
    /// </summary>
    public static readonly BindableProperty SeiteProperty = BindableProperty.Create(nameof(Seite),
                                                                                    typeof(Seiten),
                                                                                    typeof(FragezeichenView),
                                                                                    defaultValue: Seiten.Verfügbarkeit,
                                                                                    BindingMode.OneWay);

    /// <summary>
    /// Identifies which page's help text to show; each member is used as a key into HilfeText. Of
    /// the 26 members, Start is the only one with no entry in that dictionary. Any value assigned
    /// to Seite therefore needs a matching key there, or the lookup in the click handler fails.
    /// </summary>
    public enum Seiten
    {
        /// <summary>
        /// Members get implicit integer values counting up from zero in declaration order, so Start
        /// is 0 and Verfügbarkeit, the default, is 16. Inserting or reordering members shifts these
        /// numbers, which matters only where a Seiten value is converted to or from an integer.
        /// </summary>
        Start,
        /// <summary>
        /// The three Übersicht members cover the plant, room and remaining-code overviews. Their
        /// texts in HilfeText each mention reprinting codes for a selected entry.
        /// </summary>
        ÜbersichtPflanzen,
        ÜbersichtRäume,
        ÜbersichtRest,
        /// <summary>
        /// AnbauAktion and AnbauBlüteHash are the cultivation and processing action pages. Their
        /// help texts list the actions available on each page, and those actions depend on the
        /// user's permissions.
        /// </summary>
        AnbauAktion,
        AnbauBlüteHash,
        AnbauInfo,
        /// <summary>
        /// The Lager members have short one-sentence texts, each describing a stock listing for
        /// articles, materials or hash codes.
        /// </summary>
        LagerArtikel,
        LagerMaterial,
        LagerHasch,
        Transport,
        Warenausgang,
        Wareneingang,
        Vernichtung,
        Bericht,
        Statistik,
        /// <summary>
        /// Verfügbarkeit doubles as the default value of SeiteProperty.
        /// </summary>
        Verfügbarkeit,
        MeineDaten,
        Club,
        /// <summary>
        /// Artikel and the members after it are the administration pages. These cover strains,
        /// materials, breeders, rooms, people, permissions and settings.
        /// </summary>
        Artikel,
        Material,
        Züchter,
        Raum,
        Personen,
        Berechtigung,
        Einstellungen
    }

    /// <summary>
    /// The CLR wrapper the hosting page's XAML and code use. GetValue returns object, so the getter
    /// casts it back to Seiten. The setter goes through SetValue, so the binding system sees every
    /// assignment made through this property.
    /// </summary>
    public Seiten Seite
    {
        get => (Seiten)GetValue(SeiteProperty);
        set => SetValue(SeiteProperty,
                        value);
    }

    /// <summary>
    /// Maps each page to its help text, written as an HTML fragment built from concatenated
    /// literals. The collection initializer calls Add for each pair, so a second entry with an
    /// existing key throws ArgumentException when a FragezeichenView is constructed. The order of
    /// entries has no effect on lookup. The field is per instance, so every control builds its own
    /// copy of the dictionary.
    /// </summary>
    private readonly Dictionary<Seiten, string> HilfeText = new()
    {
        { Seiten.Verfügbarkeit, "Auf dieser Seite wird der aktuelle Bestand für<ul>" +
                                    "<li>Blüten</li>" +
                                    "<li>Hasch</li>" +
                                "</ul>" +
                                "<br><br>" +
                                "angezeigt. Es werden nur Blüten und Hasch angezeigt, welche vorhanden sind und einen THC/CBD Wert über 0 haben.<br>" +
                                "Eine komplette Auflistung aller Blüten und Hasch sind in der Übersicht und Statistik zu finden.<br>" +
                                "Für den Zugriff auf die Übersicht und Statistik sind spezielle Berechtigungen erforderlich." },
        { Seiten.MeineDaten, "Hier können die eigenen Daten eingesehen und teilweise geändert werden.<br>" +
                                "In dem Kreisdiagramm wird angezeigt, wieviel schon mitgenommen wurde und wieviel noch mitgenommen werden kann.<br>" +
                                    "Dies betrifft:<ul>" +
                                        "<li>Heutige Menge Cannabis (nur Mitglieder)</li>" +
                                        "<li>Monatliche Menge Cannabis (nur Mitglieder)</li>" +
                                        "<li>Monatliche Menge Samen</li>" +
                                        "<li>Monatliche Menge Stecklinge</li>" +
                                        "<li>Monatliche Menge Samen + Stecklinge</li>" +
                                    "</ul>" +
                                "<br>" },
        { Seiten.Club, "Hier können die Daten zum Verein eingesehen und geändert werden, sofern man die entsprechende Berechtigung hat.<br>" +
                        "<br>" +
                            "Es kann optional ein Logo als PNG oder JPG hochgeladen werden.<br>" +
                            "Dies wird im Seitenmenü am PC angezeigt.<br>" +
                            "Das Logo darf dabei nicht größer als 250 kB sein." },
        { Seiten.Einstellungen, "Hier können die Einstellung für die Software eingesehen und gändert werden.<br>" +
                                "Diese gelten für den ganzen Verein.<br>" +
                                "<b>Nach einer Änderung müssen alle Mitglieder die Software neu starten.</b>" },
        { Seiten.ÜbersichtPflanzen, "Hier werden alle Pflanzen für einen angegeben Zeitraum aufgelistet.<br>" +
                                    "Zu jeder Pflanze gibt es allgemeine Informationen, wie Sorte und Anbaudatum. Zusätzlich wird die zuletzt durchgeführte Aktion angezeigt.<br>" +
                                    "Durch weitere Filtermöglichkeiten kann die Liste eingeschränkt werden.<br>" +
                                    "Sollte ein Code unbrauchbar sein, können hier Codes erneut ausgedruckt werden. Es muss nur die entsprechende Pflanze selektiert werden." },
        { Seiten.ÜbersichtRäume, "Hier werden alle Räume und ihre Pflanzen aufgelistet.<br>" +
                                    "Zunächst muss ein Raum ausgewählt werden.<br>" +
                                    "Zu jeder Pflanze gibt es allgemeine Informationen, wie Sorte und Anbaudatum. Zusätzlich wird die zuletzt durchgeführte Aktion angezeigt.<br>" +
                                    "Sollte ein Code unbrauchbar sein, können hier Codes erneut ausgedruckt werden. Es muss nur die entsprechende Pflanze selektiert werden.<br>" +
                                "<br>" +
                                    "<b>Hinweis:</b><br>" +
                                    "Hier können nur Pflanzen gefunden werden, denen ein Raum zugeordnet ist. Nach der Trocknung sind die Pflanzen keinen Raum mehr zugeordnet. Diese Pflanzen können dann nur in der Übersicht für Pflanzen gefunden werden." },
        { Seiten.ÜbersichtRest, "Hier werden alle Codes für Blüte, Trim und Hasch aufgelistet, solange diese noch verfügbar sind.<br>" +
                                "Zu jedem Eintrag gibt es allgemeine Informationen, wie Sorte/Titel und Datum.<br>" +
                                "Sollte ein Code unbrauchbar sein, können hier Codes erneut ausgedruckt werden. Es muss nur der entsprechende Eintrag selektiert werden." },
        { Seiten.AnbauAktion, "Diese Seite ist die Hauptseite des Growings.<br>" +
                                "Gestartet wird mit der Aktion <i>Anbau</i> und endet mit der Aktion <i>Trocknung</i><br>" +
                              "<br>" +
                                "Hierfür stehen mehrere Aktionen (je nach Berechtigung) zur Verfügung:" +
                                    "<ul>" +
                                        "<li>Anbau => Anlegen der Pflanze und Ausdruck eines eindeutigen Codes je Pflanze.</li>" +
                                        "<li>Pflege => Diese Aktion dient zum Hinzufügen von Verbrauchsmaterial für Pflanzen.</li>" +
                                        "<li>Umwandlung Steckling => Hiermit werden Steckling in Pflanzen umgewandelt, so sind sie nicht mehr als Steckling verfügbar.</li>" +
                                        "<li>Raumwechsel => Hiermit werden Pflanzen einem anderen Raum zugewiesen.</li>" +
                                        "<li>Ernte => Hier wird der Pflanze ein Erntedatum hinzugefügt. Zusätzlich kann eine Abfallmenge in Gramm pro Pflanze angegeben werden.</li>" +
                                        "<li>Trocknung abschließen => Diese Aktion wird benötigt, um aus den Pflanzen Codes für Blüte und Trim zu erzeugen und auszudrucken.</li>" +
                                        "<li>Steckling erzeugen => Hiermit werden neue Steckling erzeugt. Es erfolgt eine Bestandserhöhung der Steckling.</li>" +
                                        "<li>Vernichtung => Diese Aktion dokumentiert die Vernichtung von Pflanzenabfall - nicht die komplette Pflanze</li>" +
                                    "</ul>" +
                                "<br>" +
                                "<br>" +
                                "Im allersten Schritt muss der Raum ausgewählt werden. Danach muss man die gewünschte Aktion auswählen.<br>" +
                                "Die nächsten Schritte hängen von der gewählten Aktion ab.<br>" +
                                "Die Schaltfläche ganz unten schließt die Aktion dann ab." +
                             "<br>" +
                             "<br>" +
                               "<b>Das Vernichten von kompletten Pflanzen erfolgt über die Seite <i>Vernichtung</i> im Bereich der <i>Logistik</i>." },
        { Seiten.AnbauBlüteHash, "Diese Seite ist die Hauptseite der Verarbeitung.<br>" +
                                 "Hierfür stehen mehrere Aktionen (je nach Berechtigung) zur Verfügung:" +
                                    "<ul>" +
                                        "<li>THC & CBD festlegen => Hier werden für die Blüten und Hasch die THC & CBD Werte eingetragen.</li>" +
                                        "<li>Hasch Herstellung => Hier wird aus Blüten und/oder Trim der Code für Hasch erstellt und ausgedruckt.</li>" +
                                        "<li>Vernichtung => Diese Aktion dokumentiert die Vernichtung von Trim, Blüten und Hasch</li>" +
                                    "</ul>" +
                                 "<br>" +
                                 "<br>" +
                                 "Im allersten Schritt muss die gewünschte Aktion ausgewählt werden.<br>" +
                                 "Die nächsten Schritte hängen von der gewählten Aktion ab.<br>" +
                                 "Die Schaltfläche ganz unten schließt die Aktion dann ab." },
        { Seiten.AnbauInfo, "Hier können Codes von Pflanzen eingescannt werden, um die durchgeführten Aktionen einsehen zu können.<br>"+
                            "Zusätzlich werden auch allgemeine Informationen, wie Sorte und Anbaudatum angezeigt." },
        { Seiten.LagerArtikel, "Auf dieser Seite werden die Bestände für alle angelegten Artikel angezeigt." },
        { Seiten.LagerHasch, "Auf dieser Seite werden die Bestände für alle produzierten Hasch-Codes angezeigt." },
        { Seiten.LagerMaterial, "Auf dieser Seite werden die Bestände für alle angelegten Materialien angezeigt." },
        { Seiten.Transport, "Hier werden Transporte angezeigt und angelegt." },
        { Seiten.Warenausgang, "Der Warenausgang repräsentiert die Abgabe von Blüten, Hasch, Samen und Stecklingen.<br>" +
                                "Blüten und Hasch können nur an Mitglieder abgegeben werden!<br>" +
                                "Um Samen und Stecklinge an Nicht-Mitglieder abzugeben, muss der Punkt bei Nicht-Mitglied gesetzt sein.<br>" +
                                "<br>" +
                               "Zum Ausführen einer Abgabe muss zuerst die Person bzw. \"Freie Abgabe\" ausgewählt werden.<br>" +
                               "Wurde eine Person ausgewählt, wird dessen Mitnahmen für heute und diesen Monat als Diagramm angezeigt. Dadurch ist ersichtlich, wieviel diese Person noch mitnehmen darf.<br>" +
                               "Nach der Auswahl der Person müssen die Artikel ausgewählt bzw. gescannt werden.<br>" +
                               "Zum Abschließen des Vorgangs muss man auf die Schaltfläche ganz unten klicken." },
        { Seiten.Wareneingang, "Der Wareneingang repräsentiert den Annahme von Samen und Setzlingen.<br>" +
                               "Hierfür muss der Name und die Adresse des Abgebers angegegben werden.<br>" +
                               "Danach können die Samen und Setzling in die Liste hinzugefügt werden.<br>" +
                               "Mittels der Schaltfläche wird der Vorgang abgeschlossen." },
        { Seiten.Vernichtung, "Hier kann folgendes vernichtet/entsorgt werden:<br>" +
                              "<ul>" +
                                "<li><b>komplette</b> Pflanzen</li>" +
                                "<li>Trim, Blüte & Hasch</li>" +
                                "<li>Samen & Stecklinge</li>" +
                                "<li>Verbrauchsmaterialien</li>" +
                                "<li>Elektrogeräte</li>" +
                              "</ul>" +
                              "<br>" +
                              "Komplette Pflanzen können gleich vernichtet werden, indem ein Grammwert größer 0 eingegeben wird.<br>"+
                              "Wird ein Grammwert von 0 eingegeben, wird die Pflanze für die Vernichtung vorgesehen und die eigentliche Vernichtung erfolgt später (Bsp.: nach der Trocknung). Um die Pflanze später zu vernichten, muss nur erneut diese Pflanze hier ausgewählt und ein Grammwert eingetragen werden. Pflanzen, welche für die Vernichtung vorgesehen sind, sind nicht mehr im Anbau verfügbar.<br>" +
                              "Die Verbrauchsmaterialien und Elektrogeräte werden für den Bericht nicht dokumentiert. Es wird nur der Bestand angepasst." +
                            "<br>" +
                            "<br>" +
                            "<b>Das Vernichten von Pflanzenabfall erfolgt über die Seite <i>Anbau</i>.</b>"},
        { Seiten.Bericht, "Hier können die Berichte für die Behörden erstellt werden" },
        { Seiten.Statistik, "CSC bietet viele verschiedene Listen und Diagramme an.<br>"+
                             "Somit haben Sie einen schnellen Überblick über den Anbau, das produzierte Hasch, die Kosten für Pflanzen und Räume, die ausgeführten Arbeiten uvm." },
        { Seiten.Artikel, "Die Sortenverwaltung dient zum Anlegen und Ändern von Sorten.<br>" +
                           "Ein Sorten repräsentiert die Pflanze, Samen, Steckling, Blüte und Trim.<br>" +
                           "Hasch wird seperat behandelt und hat einen eigenen Namen.<br>" +
                           "Für jede Sorte muss ein Züchter angegeben werden. Diese werden in der Züchterverwaltung angelegt.<br>" +
                           "Soll eine Sorte nicht für den Anbau und Abgabe verwendet werden, kann diese deaktiviert werden. Die Sorte wird weiterhin in der Verwaltung, Übersicht und Statistik zu sehen sein." },
        { Seiten.Material, "Hier können Verbrauchsmaterialien und Elektrogeräte angelegt und geändert werden." +
                            "<br>" +
                            "Die Verbrauchsmaterialien (Bsp.: Dünger) werden für die Pflegeaktion der Pflanzen benötigt.<br>" +
                            "Elektrogeräte dienen als Raumausstattung und ermöglich so eine bessere Kostenberechnung eines Raumes.<br>" +
                            "Soll ein Material nicht für die Pflege oder als Raumausstattung verwendet werden, kann dieses deaktiviert werden. Das Material wird weiterhin in der Verwaltung zu sehen sein." },
        { Seiten.Raum, "Räume dienen zur Gruppierung von Pflanzen und können den Status der Pflanzen mittels ihrer Namen widerspiegeln (Bsp Wachstum).<br>" +
                        "Zusätzlich kann eine Kostenberechnung seperat für jeden Raum durchgeführt werden.<br>" +
                        "Hierzu kann man den Stromverbrauch und Stunden zusammengefasst eintragen oder man fügt Elektrogeräte (siehe Materialien) hinzu." },
        { Seiten.Züchter, "In der Züchterverwaltung werden neue Züchter angelegt und vorhandene geändert." },
        { Seiten.Personen, "Auf dieser Seite werden Personen (Mitglieder, Angestellte & Nicht-Mitglieder) verwaltet.<br>" +
                            "Mitglieder und Angestellte können sich am System anmelden. Dazu benötigen sie einen Benutzernamen und ein Passwort.<br>" +
                            "Über Gruppen erhalten diese dann Berechtigungen in der Software.<br>" +
                            "Erfolgt keine Gruppenzuordnung, kann sich dennoch im System angemeldet werden. Dann gibt es nur den Zugriff auf eigenen Daten und die Daten vom Verein können eingesehen werden.<br>" +
                            "Eine Person kann mehreren Gruppe zugeorndet sein.<br>" +
                            "Damit eine Person sich nicht mehr am System anmelden kann, muss diese deaktiviert werden." },
        {Seiten.Berechtigung, "Die Berechtigungen für das System werden, über Gruppen, den Mitgliedern und Angstellten zugeordnet.<br>" +
                              "Die Gruppen können frei erstellt und die Berechtigungen beliebig zugeordnet werden.<br>" +
                              "<br>" +
                              "<b>Von dieser Regel ist die Gruppe \"Admin\" ausgenommen.</b> Diese kann nur umbenannt werden und hat immer alle Rechte. Zusätzlich muss mindestens ein aktives Mitglied in dieser Gruppe sein.<br>" +
                              "<br>" +
                              "Die Personen können über die Personenverwaltung einer oder mehreren Gruppen zugeorndet werden." }
    };

    /// <summary>
    /// Holds the shared MainPage instance read when the control is constructed.
    /// </summary>
    private MainPage MP;

    public FragezeichenView()
    {
        // Reads the static MainPage.Instance before InitializeComponent runs, so the field holds
        // whatever instance exists at the moment this control is created.
        MP = MainPage.Instance;

        // Loads the XAML markup for this view and creates its child elements. Handlers named in
        // that markup, such as the button's Clicked handler, are attached here.
        this.InitializeComponent();
    }

    /// <summary>
    /// Indexes HilfeText with the current Seite value and passes the resulting text to a new
    /// HilfePage, which is pushed onto the navigation stack this view belongs to, so back
    /// navigation returns to the hosting page. For example, with Seite set to Club, the pushed page
    /// receives the club text that mentions the 250 kB logo limit. The dictionary indexer throws
    /// KeyNotFoundException for a key with no entry, and that exception is raised before HilfePage
    /// is created. Because the handler is async void, an exception thrown inside it is not returned
    /// to the caller and is raised on the UI synchronization context instead.
    /// </summary>
    async void ButtonFrage_Clicked(object sender, EventArgs e) => await Navigation.PushAsync(new HilfePage(HilfeText[Seite]));
}
