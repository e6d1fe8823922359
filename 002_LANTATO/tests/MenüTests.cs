/*
 * Walks the start page and its navigation on the shared program by sending tap, select and back
 * commands and matching the screen text each returns. Tiles are addressed by index: ButtonMenü 6
 * opens the club submenu, 10 help, 9 the "Über CSC" page, 13 the refresh, and 4 then 3 a page
 * listing breeders. Drawer entries are also selected by index after the hamburger button opens the
 * drawer. The help-list test reads a private grid by reflection on the main thread.
 */
using System.Reflection;

namespace LANTATO.Tests;

/// <summary>
/// Start page tiles, submenus, the drawer, back, help, "Über CSC" and "Aktualisieren", logged in as
/// the first run's staff member with all rights. Each test begins and ends on the start page.
/// </summary>
public class MenüTests : IClassFixture<Programm>
{
    readonly Programm P;

    public MenüTests(Programm p)
    {
        P = p;
        // The first start runs only while the licence-key entry still shows, so later tests of the
        // class go on with the logged-in program.
        if (P.Send("show").Contains("Entry EntryLizenzschlüssel"))
            P.Angemeldet();
    }

    [Fact]
    public void KachelnUntermenüsUndSeitenmenüÖffnenIhreSeitenUndZurückKehrtUm()
    {
        string club = P.Send("tap ButtonMenü 6");
        Assert.Contains("Label NDV.labelTitel: Der Club & Ich", club);
        Assert.Contains("Label LabelMenü#2: Meine Daten", club);

        Assert.Contains("Entry NDV.AktuelleView.EntryVorname: \"Anna\"", P.Send("tap ButtonMenü 2"));
        Assert.Contains("Label NDV.labelTitel: Der Club & Ich", P.Send("tap NDV.ButtonZurück"));
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("tap NDV.ButtonZurück"));

        Assert.Contains("CollectionView NDV.CollectionViewMenü [3]: Übersicht Räume", P.Send("tap NDV.ButtonHamburger"));
        // The tap above opened the drawer. Entry 3 is the rooms overview, whose first room is
        // Vegetativ.
        string räume = P.Send("select CollectionViewMenü 3");
        Assert.Contains("Label NDV.labelTitel: Übersicht Räume", räume);
        Assert.Contains("CollectionView NDV.AktuelleView.CollectionViewRäume [0]: Raum: | Vegetativ", räume);
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("tap NDV.ButtonZurück"));
    }

    [Fact]
    public void HilfeZeigtDenHilfetextDerSeite()
    {
        string hilfe = P.Send("tap ButtonMenü 10");
        Assert.Contains("== HilfePage \"Hilfe\" ==", hilfe);
        Assert.Contains("Label LabelHilfe1: Über die grünen Schaltflächen werden die Module", hilfe);
        Assert.Contains("Label: Anbau<br>Hier sind die Module für den Anbau", hilfe);
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("back"));

        P.Send("tap ButtonMenü 3");
        P.Send("tap ButtonMenü 2");
        // FZV.ButtonFrage opens the help for the current page, and its ButtonZurück returns to
        // that page instead of the start page.
        Assert.Contains("Label LabelHilfe1: Auf dieser Seite werden die Bestände für alle angelegten Materialien angezeigt.", P.Send("tap FZV.ButtonFrage"));
        Assert.Contains("Label NDV.labelTitel: Lager Material", P.Send("tap ButtonZurück"));
        P.Send("back");
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("back"));
    }

    [Fact]
    public void HilfelisteStehtJePunktInEinerAngelegtenZeile()
    {
        P.Send("tap ButtonMenü 10");
        var (anzahl, zeilen) = UIKit.AppDriver.OnMainThread(() =>
        {
            var grid = (Grid)typeof(HilfePage).GetField("GridAuflistung", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppShell.Instance.MP.Navigation.NavigationStack[^1]);
            return (grid.RowDefinitions.Count, grid.Children.Select(k => Grid.GetRow((BindableObject)k)).ToList());
        });
        // Each help point puts two children into one row, so the rows read 0,0,1,1,… through the
        // last row definition. A missing or extra row definition breaks this sequence.
        Assert.Equal(Enumerable.Range(0, anzahl).SelectMany(z => new[] { z, z }), zeilen);
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("back"));
    }

    [Fact]
    public void ÜberCscZeigtDieVersionUndÖffnetDieLinksImBrowser()
    {
        Assert.Contains("Label NDV.AktuelleView.LabelVersion: Version: 1.0.8", P.Send("tap ButtonMenü 9"));
        Assert.Contains("Browser: https://hersteller.example/haftungsausschuss-datenschutzerklaerung/", P.Send("tap ButtonHaftung"));
        Assert.Contains("Browser: https://www.flaticon.com/de/autoren/freepik", P.Send("tap Freepik"));
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("tap NDV.ButtonZurück"));
    }

    [Fact]
    public void AktualisierenLädtAlleDatenNeu()
    {
        P.Send("tap ButtonMenü 4");
        P.Send("tap ButtonMenü 3");
        Assert.DoesNotContain("Züchter Neu", P.Send("show"));

        // The breeder is added straight to the database after the page has loaded. It must stay
        // hidden until the refresh tile (13) reloads the data and the page is opened again.
        Assert.True(new Datenbank().HinzuZüchter("Züchter Neu", "", "", "", "", "", out _));
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select CollectionViewMenü 0");
        P.Send("tap ButtonMenü 13");

        P.Send("tap ButtonMenü 4");
        Assert.Contains("Züchter Neu", P.Send("tap ButtonMenü 3"));
        P.Send("tap NDV.ButtonHamburger");
        Assert.Contains("Label NDV.labelTitel: Startseite", P.Send("select CollectionViewMenü 0"));
    }
}
