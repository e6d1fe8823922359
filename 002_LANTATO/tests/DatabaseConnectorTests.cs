/*
 * Checks how DatabaseConnector converts between app values and the database's text forms. Dates
 * are written as yyyy-MM-dd, decimals use a point, and a blank number becomes NULL. An empty date
 * is read back as today, with a flag set.
 */
using System.Globalization;
using WebServices;

namespace LANTATO.Tests;

public class DatabaseConnectorTests
{
    readonly DatabaseConnector DBC = new();

    [Fact]
    public void DatumUndZahlenWerdenZwischenDatenbankUndAppUmgewandelt()
    {
        // The current culture is de-DE, which uses a comma, yet "3.5" is expected, so decimals
        // keep a point whatever the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");

        Assert.Equal("2026-03-07", DBC.DateTimeToDBDate(new DateTime(2026, 3, 7, 14, 5, 9)));
        Assert.Equal("2026-03-07 00:00:00", DBC.DateTimeToDBDateTime(new DateTime(2026, 3, 7, 14, 5, 9), false));
        Assert.Equal(new DateTime(2026, 3, 7, 14, 5, 9), DBC.DBDateToDateTime("2026-03-07 14:05:09", out _));
        Assert.Equal("07.03.2026", DBC.DBDateToDateString("2026-03-07"));
        Assert.Equal("3.5", DBC.DoubleToDBDecimal(3.5));
        Assert.Equal("NULL", DBC.DoubleToDBDecimal(" "));
    }

    [Fact]
    public void LeeresDatumWirdAlsLeerGemeldet()
    {
        Assert.Equal(DateTime.Today, DBC.DBDateToDate("", out bool warLeer));
        Assert.True(warLeer);
        Assert.Equal("-", DBC.DBDateToDateString(""));
    }
}
