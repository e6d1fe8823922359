// Stand-in for the club's remote WebService.php, which cannot be had (WebServices/WebService.cs posts
// to it). It speaks the same protocol as the client (inventory/jobs-db.md part A) and runs the app's
// SQL on the local MariaDB database `lantato` (schema and seed rows: 002_LANTATO/sql).
//
// LICENCE: this stand-in holds NO licence. The `code` field of a request is the club's licence key and
// WebService.ÜberprüfeCode is the app's licence check. Every request that carries a key (a non-empty
// decoded `code`) is answered "0", so the check stays in force and the program stops at its licence
// screen as an unlicensed install would. No key, setting, environment variable or way of starting makes
// it accept a key. Requests without a key are served: those come from tests and tries that begin
// behind the licence check.
//
// Start:  dotnet LANTATO.WebService.dll --urls http://127.0.0.1:5080   (or --port N / LANTATO_WS_PORT=N,
//         default 127.0.0.1:5080); stubs/dienste.sh builds and starts it.
// Database: LANTATO_DB = MySqlConnector connection string
//         (default Server=127.0.0.1;Port=3306;Database=lantato;User ID=lantato;Password=lantato).
// Request: POST, form fields code, typ (0 select, 1 insert, 2 update, 3 delete), sql; code and sql are
//         encoded with the client's Verschlüsselung and decoded here with its inverse.
// Answer:  200, text/plain; charset=utf-8, encoded with the inverse of the client's Entschlüsselung:
//         select -> rows joined by '#', columns by ';', NULL empty, no rows " "; insert -> new id;
//         update/delete -> "1" whatever the number of rows; any error -> "0"; never an empty body.

using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Http.Features;
using MySqlConnector;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    var port = builder.Configuration["port"] ?? builder.Configuration["LANTATO_WS_PORT"] ?? "5080";
    builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
}
builder.Logging.AddFilter("Microsoft", LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
builder.Services.Configure<FormOptions>(o => o.ValueLengthLimit = 64 * 1024 * 1024);

var verbindung = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("LANTATO_DB")
    ?? "Server=127.0.0.1;Port=3306;Database=lantato;User ID=lantato;Password=lantato")
{
    TreatTinyAsBoolean = false,       // flags come back as 0/1, as the client compares with "1"
    GuidFormat = MySqlGuidFormat.None,
    AllowZeroDateTime = true,
    AllowUserVariables = true,
}.ConnectionString;

// MariaDB's default sql_mode: without ONLY_FULL_GROUP_BY and NO_BACKSLASH_ESCAPES (jobs-db.md A.8).
const string Sitzung = "SET NAMES utf8mb4; SET SESSION sql_mode = 'STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_AUTO_CREATE_USER,NO_ENGINE_SUBSTITUTION'";

var app = builder.Build();
var log = app.Logger;

app.MapMethods("/{**pfad}", new[] { "GET", "POST" }, async (HttpRequest req) =>
{
    string antwort;
    try { antwort = await Beantworten(req); }
    catch (Exception ex)
    {
        log.LogWarning("Fehler: {Meldung}", ex.Message);
        antwort = "0";
    }
    if (antwort.Length == 0) antwort = " ";   // an empty body hangs the client
    return Results.Text(Protokoll.Verschlüsseln(antwort), "text/plain", Encoding.UTF8);
});

app.Run();

async Task<string> Beantworten(HttpRequest req)
{
    if (!req.HasFormContentType) return "0";
    var form = await req.ReadFormAsync();

    if (Protokoll.Entschlüsseln(form["code"].ToString()).Length > 0)
    {
        log.LogInformation("Abgelehnt: die Anfrage trägt einen Lizenzschlüssel, der Stand-in hat keine Lizenz");
        return "0";
    }
    if (!int.TryParse(form["typ"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out var typ) || typ > 3)
        return "0";
    var sql = Protokoll.Entschlüsseln(form["sql"].ToString());
    if (sql.Trim().Length == 0) return "0";
    log.LogDebug("typ {Typ}: {Sql}", typ, sql);

    try
    {
        await using var con = new MySqlConnection(verbindung);
        await con.OpenAsync();
        await using (var setzen = new MySqlCommand(Sitzung, con)) await setzen.ExecuteNonQueryAsync();

        await using var cmd = new MySqlCommand(sql, con);
        switch (typ)
        {
            case 0:
                var zeilen = new List<string>();
                await using (var r = await cmd.ExecuteReaderAsync())
                {
                    while (await r.ReadAsync())
                    {
                        var spalten = new string[r.FieldCount];
                        for (int i = 0; i < r.FieldCount; i++) spalten[i] = Protokoll.Wert(r, i);
                        zeilen.Add(string.Join(';', spalten));
                    }
                }
                var text = string.Join('#', zeilen);
                return text.Length == 0 ? " " : text;
            case 1:
                await cmd.ExecuteNonQueryAsync();
                await using (var id = new MySqlCommand("SELECT LAST_INSERT_ID()", con))
                    return Convert.ToString(await id.ExecuteScalarAsync(), CultureInfo.InvariantCulture) ?? "0";
            default:
                await cmd.ExecuteNonQueryAsync();
                return "1";
        }
    }
    catch (Exception ex)
    {
        log.LogWarning("SQL-Fehler: {Meldung} | typ {Typ}: {Sql}", ex.Message, typ, sql.Length > 2000 ? sql[..2000] + " …" : sql);
        return "0";
    }
}

static class Protokoll
{
    static readonly int[] Algo = { 1, 1, 1, 1, 1, 1 };   // WebService.Algo

    // = the client's Verschlüsselung (block rotation, then second half interleaved with the first).
    public static string Verschlüsseln(string s)
    {
        var c = s.ToCharArray();
        var e = new char[c.Length];
        int p = 0, n = Algo[0];
        for (int i = 0; i < c.Length;)
        {
            if (i + n <= c.Length)
            {
                e[i] = c[i + n - 1];
                for (int j = 0; j < n - 1; j++) e[i + j + 1] = c[i + j];
                i += n; p = (p + 1) % Algo.Length; n = Algo[p];
            }
            else { e[i] = c[i]; i++; }
        }
        int h = c.Length / 2;
        var sb = new StringBuilder(c.Length);
        for (int i = 0; i < h; i++) sb.Append(e[i + h]).Append(e[i]);
        if (c.Length % 2 == 1) sb.Append(e[c.Length - 1]);
        return sb.ToString();
    }

    // = the client's Entschlüsselung (odd positions, then even ones; block rotation undone).
    public static string Entschlüsseln(string s)
    {
        var d = new StringBuilder(s.Length);
        for (int i = 1; i < s.Length; i += 2) d.Append(s[i]);
        for (int i = 0; i < s.Length; i += 2) d.Append(s[i]);
        var r = new char[s.Length];
        int p = 0, n = Algo[0];
        for (int i = 0; i < d.Length;)
        {
            if (i + n <= d.Length)
            {
                for (int j = 1; j < n; j++) r[i + j - 1] = d[i + j];
                r[i + n - 1] = d[i];
                i += n; p = (p + 1) % Algo.Length; n = Algo[p];
            }
            else { r[i] = d[i]; i++; }
        }
        return new string(r);
    }

    // One value as MariaDB's text protocol gives it, with the separators made safe (jobs-db.md A.4/A.5).
    public static string Wert(MySqlDataReader r, int i)
    {
        if (r.IsDBNull(i)) return "";
        var nurDatum = r.GetDataTypeName(i).Equals("DATE", StringComparison.OrdinalIgnoreCase);
        string s = r.GetValue(i) switch
        {
            DateTime dt => dt.ToString(nurDatum ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            MySqlDateTime m => $"{m.Year:0000}-{m.Month:00}-{m.Day:00}" + (nurDatum ? "" : $" {m.Hour:00}:{m.Minute:00}:{m.Second:00}"),
            TimeSpan t => (t < TimeSpan.Zero ? "-" : "") + $"{(int)t.Duration().TotalHours:00}:{t.Duration():mm\\:ss}",
            byte[] b => Encoding.UTF8.GetString(b),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            var v => v.ToString() ?? "",
        };
        return s.Replace('#', '№').Replace(';', ',');
    }
}
