namespace LANTATO
{
    /// <summary>
    /// Where a feature appears: in the menu and as a button, only in the menu, or only as a button.
    /// </summary>
    public enum Sichtbarkeit
    {
        Voll,
        NurMenü,
        NurButton
    }

    /// <summary>
    /// Enumeration für die Anzeige auf der Statistik-Seite
    /// </summary>
    public enum StatistikArt
    {
        /// <summary>
        /// Values follow declaration order starting at zero, so inserting or reordering members
        /// changes their numbers.
        /// </summary>
        Raum,
        Pflanzen,
        Blüten,
        Hasch,
        Tätigkeiten,
        Verkauf,
    }

    /// <summary>
    /// Enumeration für die Art der Ausgabe bei den Statistiken
    /// </summary>
    public enum AnzeigeArt
    {
        /// <summary>
        /// Darstellung als Liste
        /// </summary>
        Liste,

        /// <summary>
        /// Darstellung als Balkendiagramm
        /// </summary>
        Balken,

        /// <summary>
        /// Darstellung als verlaufendes Diagramm
        /// </summary>
        Linien,

        /// <summary>
        /// Darstellung als Kreisdiagramm
        /// </summary>
        Kreis,

        /// <summary>
        /// Darstellung als Tabelle
        /// </summary>
        Tabelle,

        /// <summary>
        /// Anzeige der Historie der Werte
        /// </summary>
        Historie,
    }
}
