-- LANTATO: schema of a new club database (MariaDB 10.11, Debian's mariadb-server).
-- Derived from every statement in 002_LANTATO/src/Datenbank.cs (see shared inventory jobs-db.md part B).
-- Load into an empty database created with utf8mb4 / utf8mb4_general_ci, then seed.sql:
--   stubs/dienste.sh neu   (drops and recreates the database `lantato` from these two files)
--
-- Server/session settings the app's SQL needs (the web service stand-in sets them per session):
--   * utf8mb4: the client turns '#' into U+2116 '№' and ';' into ','; umlauts everywhere.
--   * sql_mode WITHOUT ONLY_FULL_GROUP_BY (room cost, statistics) and WITHOUT NO_BACKSLASH_ESCAPES
--     (Datenbank.SqlText escapes '\' as '\\').
--
-- Name rules kept (the app's correlated sub-queries use unqualified column names):
--   * raum_has_material and gruppe_has_person have no column `id` ("... WHERE material_id = id",
--     "SELECT id, gruppe FROM gruppe, gruppe_has_person ..."); link tables use `lfd_nr` or a
--     composite key.
--   * only cannabis/bluete/trim/hasch have a column `code`; `datum`, `person_id`, `raum_id`, `aktion`
--     only in the tables that own them; no `name`/`anzahl`/`art`/`einheit`/`gewicht` in tables joined
--     with the owning table.
--   * (datum, person) of tagebuch and warenausgang is NOT unique: one action writes several diary
--     entries in the same second.
--   * date-only columns are DATE, time stamps DATETIME, flags TINYINT (answered "0"/"1"), counters
--     read with Convert.ToInt32 are INT, decimals keep a scale (0 is sent as "0.0000", not "0").
-- No foreign keys: every id the app writes is one it has read.

SET NAMES utf8mb4;

-- ---------------------------------------------------------------- lookup tables (seeded)

-- Person types. HolePersonArt: SELECT id, art FROM art.  Ids are hard-coded in the client:
-- 1 = Mitglied (member), 2 = Angestellter (employee), 3 = Nicht-Mitglied (no login).
CREATE TABLE art (
  id   INT NOT NULL AUTO_INCREMENT,
  art  VARCHAR(50) NOT NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Room types. SELECT id, art FROM raumart.  Ids MUST be exactly 1,2,3 (AppShell keys the
-- action lists by "1","2","3"; "3" = processing/drying room used by Ernte).
CREATE TABLE raumart (
  id   INT NOT NULL AUTO_INCREMENT,
  art  VARCHAR(50) NOT NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Material types. Ids MUST be exactly 1 (Verbrauchsmaterial) and 2 (Elektrogerät):
-- AppShell.HoleMaterial indexes a dictionary with keys "1","2" only.
CREATE TABLE materialart (
  id   INT NOT NULL AUTO_INCREMENT,
  art  VARCHAR(50) NOT NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Units. HoleEinheit: SELECT id, einheit, kind_id, multi, gruppe FROM einheit ORDER BY gruppe,
-- reihenfolge.  kind_id = next smaller unit of the same gruppe, multi = factor to it.
-- Datenbank.EinheitenMultiplikator only compares ids (smaller id = smaller unit, factor 1000),
-- so inside a gruppe the ids must grow with the unit size.  Must not have a `name` column.
CREATE TABLE einheit (
  id          INT NOT NULL AUTO_INCREMENT,
  einheit     VARCHAR(20) NOT NULL,
  kind_id     INT NULL,
  multi       INT NULL,
  gruppe      VARCHAR(30) NOT NULL,
  reihenfolge INT NOT NULL DEFAULT 0,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Permission groups. id 1 = Admin (hard-coded: first user is put into group 1, the
-- permission screen refuses to edit group 1, VerwaltungPersonen needs an active admin).
CREATE TABLE gruppe (
  id     INT NOT NULL AUTO_INCREMENT,
  gruppe VARCHAR(100) NOT NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------- club, settings, persons

-- Single row. GrunddatenVollständig = "SELECT name FROM club" has a row; ÄndernClub updates
-- without WHERE; logo is written as 0x<hex>, read as HEX(logo) (max 250 kB file).
CREATE TABLE club (
  id              INT NOT NULL AUTO_INCREMENT,
  name            VARCHAR(200) NOT NULL,
  strasse         VARCHAR(200) NULL,
  plz             VARCHAR(20)  NULL,
  ort             VARCHAR(100) NULL,
  email           VARCHAR(200) NULL,
  telefon         VARCHAR(50)  NULL,
  ansprechpartner VARCHAR(200) NULL,
  gruendung       DATE NULL,
  logo            MEDIUMBLOB NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Single row, MUST exist before the first start (HoleEinstellungen reads row [0]; the licence
-- check "SELECT max_cannabis_tag FROM einstellungen" must not answer "0").  The first values are
-- the row in seed.sql; EinstellungenPage changes them.
CREATE TABLE einstellungen (
  id                    TINYINT NOT NULL DEFAULT 1,
  max_cannabis_tag      INT NOT NULL,   -- g per day (members)
  max_cannabis_monat_18 INT NOT NULL,   -- g per month, members aged 18-20
  max_cannabis_monat_21 INT NOT NULL,   -- g per month, members 21+
  max_thc_18            INT NOT NULL,   -- max THC % for members under 21
  max_steckling_monat   INT NOT NULL,    -- cuttings per month
  max_samen_monat       INT NOT NULL,    -- seeds per month
  max_sam_setz_monat    INT NOT NULL,    -- seeds + cuttings per month
  druck_beipack         VARCHAR(1) NOT NULL, -- 0 never,1 always,2 yes(changeable),3 no(changeable)
  info_beipack          TEXT NULL,          -- back side of the leaflet
  strompreis            DECIMAL(8,4) NOT NULL, -- EUR/kWh; keep a scale so 0 is "0.0000" not "0"
  mhd                   INT NOT NULL,   -- best-before = production + mhd months
  filter_uebersicht     INT NOT NULL,    -- months shown in overviews/statistics
  druck_cannabis        VARCHAR(20) NOT NULL, -- DruckCode.Design name:
  druck_bluete          VARCHAR(20) NOT NULL, --  KeinDruck|QR_50_80|QR_50_25
  druck_trim            VARCHAR(20) NOT NULL, --  (Barcode_* parse but crash
  druck_hasch           VARCHAR(20) NOT NULL, --   when printing)
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Members, employees, non-members. passwort = MD5 hex (upper case, Convert.ToHexString).
-- aktiv MUST default to 1: HinzuPersonErster/HinzuPerson do not set it and login requires 1.
-- selbstauskunft: self-disclosure file (PNG/JPG/PDF <= 250 kB) written as 0x<hex>.
CREATE TABLE person (
  id             INT NOT NULL AUTO_INCREMENT,
  art_id         INT NOT NULL,
  aktiv          TINYINT(1) NOT NULL DEFAULT 1,
  vorname        VARCHAR(100) NOT NULL,
  nachname       VARCHAR(100) NOT NULL,
  strasse        VARCHAR(200) NULL,
  plz            VARCHAR(20)  NULL,
  ort            VARCHAR(100) NULL,
  geburtsdatum   DATE NOT NULL,
  anmeldung      VARCHAR(100) NULL,
  passwort       VARCHAR(64)  NULL,
  email          VARCHAR(200) NULL,
  telefon        VARCHAR(50)  NULL,
  selbstauskunft MEDIUMBLOB NULL,
  dateityp       VARCHAR(10)  NULL,
  thema          VARCHAR(20)  NULL,   -- "Light" / "Dark" / "Unspecified" (MAUI AppTheme name)
  PRIMARY KEY (id),
  KEY idx_person_anmeldung (anmeldung),
  KEY idx_person_art (art_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- No `id` column allowed (see header).
CREATE TABLE gruppe_has_person (
  person_id INT NOT NULL,
  gruppe_id INT NOT NULL,
  PRIMARY KEY (person_id, gruppe_id),
  KEY idx_ghp_gruppe (gruppe_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- berechtigung_art = AppShell.BerechtigungArt enum NAME (Enum.Parse on read, unknown -> crash).
CREATE TABLE gruppe_has_berechtigung (
  gruppe_id        INT NOT NULL,
  berechtigung_art VARCHAR(30) NOT NULL,
  lesen            TINYINT(1) NOT NULL DEFAULT 0,
  schreiben        TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (gruppe_id, berechtigung_art)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------- master data

-- Breeders. INSERT does not set aktiv (no UI for it) -> default 1.
CREATE TABLE zuechter (
  id      INT NOT NULL AUTO_INCREMENT,
  aktiv   TINYINT(1) NOT NULL DEFAULT 1,
  name    VARCHAR(200) NOT NULL,
  strasse VARCHAR(200) NULL,
  plz     VARCHAR(20)  NULL,
  ort     VARCHAR(100) NULL,
  land    VARCHAR(100) NULL,
  info    TEXT NULL,
  PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Strains ("Sorten") incl. seed/cutting stock counters (changed with "col = col + n").
CREATE TABLE artikel (
  id                    INT NOT NULL AUTO_INCREMENT,
  zuechter_id           INT NOT NULL,
  sorte                 VARCHAR(200) NOT NULL,
  aktiv                 TINYINT(1) NOT NULL DEFAULT 1,
  farbe                 VARCHAR(16) NULL,   -- chart colour as hex digits without '#', or NULL
  bestand_samen_feminin INT NOT NULL DEFAULT 0,
  bestand_samen_regular INT NOT NULL DEFAULT 0,
  bestand_samen_auto    INT NOT NULL DEFAULT 0,
  bestand_steckling     INT NOT NULL DEFAULT 0,
  PRIMARY KEY (id),
  KEY idx_artikel_zuechter (zuechter_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Consumables (materialart 1) and electrical devices (materialart 2).
-- bestand/kosten/strom shown raw in entry fields; strom in Watt; kosten per kosten_einheit.
CREATE TABLE material (
  id                 INT NOT NULL AUTO_INCREMENT,
  materialart_id     INT NOT NULL,
  aktiv              TINYINT(1) NOT NULL DEFAULT 1,
  name               VARCHAR(200) NOT NULL,
  nummer             VARCHAR(100) NULL,
  arbeits_einheit_id INT NOT NULL,
  bestandsverwaltung TINYINT(1) NOT NULL DEFAULT 0,
  bestand            DECIMAL(14,3) NOT NULL DEFAULT 0,
  bestand_einheit_id INT NOT NULL,
  kosten             DECIMAL(14,4) NOT NULL DEFAULT 0,
  kosten_einheit_id  INT NOT NULL,
  strom              DECIMAL(10,2) NOT NULL DEFAULT 0,
  PRIMARY KEY (id),
  KEY idx_material_art (materialart_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Rooms. *dauer = hours/day, *strom = Watt, weiteres = other costs EUR/day, maximum = plants.
-- All numbers NOT NULL (read with Convert.ToDouble without empty check).
CREATE TABLE raum (
  id                INT NOT NULL AUTO_INCREMENT,
  raumart_id        INT NOT NULL,
  name              VARCHAR(100) NOT NULL,
  beschreibung      TEXT NULL,
  maximum           INT NOT NULL DEFAULT 0,
  beleuchtungsdauer DECIMAL(6,2) NOT NULL DEFAULT 0,
  beleuchtungsstrom DECIMAL(10,2) NOT NULL DEFAULT 0,
  zuluftdauer       DECIMAL(6,2) NOT NULL DEFAULT 0,
  zuluftstrom       DECIMAL(10,2) NOT NULL DEFAULT 0,
  abluftdauer       DECIMAL(6,2) NOT NULL DEFAULT 0,
  abluftstrom       DECIMAL(10,2) NOT NULL DEFAULT 0,
  umluftdauer       DECIMAL(6,2) NOT NULL DEFAULT 0,
  umluftstrom       DECIMAL(10,2) NOT NULL DEFAULT 0,
  weiteres          DECIMAL(10,2) NOT NULL DEFAULT 0,
  PRIMARY KEY (id),
  KEY idx_raum_art (raumart_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Devices per room ("extended cost calculation"). No `id` column allowed; the UI does not
-- stop the same device twice in a list, so no unique key on (raum_id, material_id).
CREATE TABLE raum_has_material (
  lfd_nr      BIGINT NOT NULL AUTO_INCREMENT,
  raum_id     INT NOT NULL,
  material_id INT NOT NULL,
  anzahl      INT NOT NULL DEFAULT 0,
  dauer       DECIMAL(6,2) NOT NULL DEFAULT 0,   -- hours per day
  PRIMARY KEY (lfd_nr),
  KEY idx_rhm_raum (raum_id),
  KEY idx_rhm_material (material_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------- plants and products
-- Codes are made by the client: <C|B|T|H><personId>-<artikelId>-<yyyyMMddHHmmss>.<i>

CREATE TABLE cannabis (
  code            VARCHAR(60) NOT NULL,
  artikel_id      INT NOT NULL,
  art             CHAR(1) NOT NULL,          -- F feminised seed, R regular, A auto, '-' cutting
  pflanzdatum     DATE NOT NULL,
  erntedatum      DATE NULL,                 -- NULL = not harvested (client tests Length > 0)
  letzte          DATETIME NOT NULL,         -- last diary action (filters, ORDER BY letzte)
  vernichtet      TINYINT NOT NULL DEFAULT 0, -- 0 no, 1 marked for destruction, 2 destroyed
  kosten_material DECIMAL(12,4) NOT NULL DEFAULT 0,
  kosten_raum     DECIMAL(12,4) NOT NULL DEFAULT 0,
  kosten_update   DATE NOT NULL,             -- room costs accumulated up to this day (DATEDIFF)
  PRIMARY KEY (code),
  KEY idx_cannabis_artikel (artikel_id),
  KEY idx_cannabis_letzte (letzte)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Current room of a plant. cannabis_code MUST be a unique key (INSERT ... ON DUPLICATE KEY UPDATE).
CREATE TABLE cannabis_has_raum (
  cannabis_code VARCHAR(60) NOT NULL,
  raum_id       INT NOT NULL,
  PRIMARY KEY (cannabis_code),
  KEY idx_chr_raum (raum_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Dried flowers. thc/cbd NULL until "THC & CBD festlegen" (client treats '' as 0).
CREATE TABLE bluete (
  code         VARCHAR(60) NOT NULL,
  artikel_id   INT NOT NULL,
  datum        DATE NOT NULL,
  mhd          DATE NOT NULL,
  erntegewicht DECIMAL(10,2) NOT NULL,
  restgewicht  DECIMAL(10,2) NOT NULL,
  thc          DECIMAL(5,2) NULL,
  cbd          DECIMAL(5,2) NULL,
  PRIMARY KEY (code),
  KEY idx_bluete_artikel (artikel_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Trim (leaf material). `trim` is also a function name; it works unquoted as a table name.
CREATE TABLE `trim` (
  code         VARCHAR(60) NOT NULL,
  artikel_id   INT NOT NULL,
  datum        DATE NOT NULL,
  erntegewicht DECIMAL(10,2) NOT NULL,
  restgewicht  DECIMAL(10,2) NOT NULL,
  PRIMARY KEY (code),
  KEY idx_trim_artikel (artikel_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Hashish made from flowers/trim.
CREATE TABLE hasch (
  code               VARCHAR(60) NOT NULL,
  titel              VARCHAR(200) NOT NULL,
  produktionsdatum   DATE NOT NULL,
  mhd                DATE NOT NULL,
  produktionsgewicht DECIMAL(10,2) NOT NULL,
  restgewicht        DECIMAL(10,2) NOT NULL,
  thc                DECIMAL(5,2) NULL,
  cbd                DECIMAL(5,2) NULL,
  PRIMARY KEY (code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Plant -> flower / trim code with the share of weight (Trocknung). One flower code may come
-- from several plants ("Blüten zusammen") and one plant gives exactly one flower + one trim code.
CREATE TABLE cannabis_has_bluete (
  cannabis_code VARCHAR(60) NOT NULL,
  bluete_code   VARCHAR(60) NOT NULL,
  erntegewicht  DECIMAL(10,2) NOT NULL,
  PRIMARY KEY (cannabis_code, bluete_code),
  KEY idx_chb_bluete (bluete_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

CREATE TABLE cannabis_has_trim (
  cannabis_code VARCHAR(60) NOT NULL,
  trim_code     VARCHAR(60) NOT NULL,
  erntegewicht  DECIMAL(10,2) NOT NULL,
  PRIMARY KEY (cannabis_code, trim_code),
  KEY idx_cht_trim (trim_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Hash inputs (Verarbeitung).
CREATE TABLE hasch_has_bluete (
  hasch_code  VARCHAR(60) NOT NULL,
  bluete_code VARCHAR(60) NOT NULL,
  gewicht     DECIMAL(10,2) NOT NULL,
  PRIMARY KEY (hasch_code, bluete_code),
  KEY idx_hhb_bluete (bluete_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

CREATE TABLE hasch_has_trim (
  hasch_code VARCHAR(60) NOT NULL,
  trim_code  VARCHAR(60) NOT NULL,
  gewicht    DECIMAL(10,2) NOT NULL,
  PRIMARY KEY (hasch_code, trim_code),
  KEY idx_hht_trim (trim_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------- grow diary
-- A diary entry is identified by (datum, person_id) - the child tables join on that pair.
-- Deliberately NOT unique: one user action writes several entries in the same second
-- (e.g. Ernte writes Vernichtung + Umwandlung + Ernte + Raumwechsel), which a unique key
-- would reject.  aktion = AppShell.AktionArt name (Anbau, Pflege, Raumwechsel, Ernte,
-- Trocknung, Verarbeitung, Vernichtung, StecklingErzeugen, Umwandlung, THC_CBD).
CREATE TABLE tagebuch (
  lfd_nr    BIGINT NOT NULL AUTO_INCREMENT,
  datum     DATETIME NOT NULL,
  person_id INT NOT NULL,
  raum_id   INT NOT NULL,           -- Vernichtung entries always use raum 1 (hard-coded)
  aktion    VARCHAR(30) NOT NULL,
  freitext  TEXT NULL,
  anzeigen  TINYINT(1) NOT NULL DEFAULT 1,
  PRIMARY KEY (lfd_nr),
  KEY idx_tagebuch_datum_person (datum, person_id),
  KEY idx_tagebuch_person (person_id),
  KEY idx_tagebuch_aktion (aktion)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

CREATE TABLE tagebuch_has_cannabis (
  lfd_nr             BIGINT NOT NULL AUTO_INCREMENT,
  tagebuch_datum     DATETIME NOT NULL,
  tagebuch_person_id INT NOT NULL,
  cannabis_code      VARCHAR(60) NOT NULL,
  anzahl             INT NOT NULL DEFAULT 0,    -- cuttings made (StecklingErzeugen), else 0
  PRIMARY KEY (lfd_nr),
  KEY idx_thc_tagebuch (tagebuch_datum, tagebuch_person_id),
  KEY idx_thc_person (tagebuch_person_id),
  KEY idx_thc_cannabis (cannabis_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

CREATE TABLE tagebuch_has_material (
  lfd_nr             BIGINT NOT NULL AUTO_INCREMENT,
  tagebuch_datum     DATETIME NOT NULL,
  tagebuch_person_id INT NOT NULL,
  material_id        INT NOT NULL,
  anzahl             DECIMAL(14,3) NOT NULL,  -- amount in einheit_id (rescaled by ÄndernEinheit)
  einheit_id         INT NOT NULL,
  PRIMARY KEY (lfd_nr),
  KEY idx_thm_tagebuch (tagebuch_datum, tagebuch_person_id),
  KEY idx_thm_material (material_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------- goods out / in
-- warenausgang = hand-out to a person (vernichtung 0) or destruction (vernichtung 1).
-- person1_id = logged-in staff, person2_id = receiver (NULL = "Freie Abgabe"/destruction).
CREATE TABLE warenausgang (
  lfd_nr      BIGINT NOT NULL AUTO_INCREMENT,
  datum       DATETIME NOT NULL,
  person1_id  INT NOT NULL,
  person2_id  INT NULL,
  vernichtung TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (lfd_nr),
  KEY idx_wa_datum_person (datum, person1_id),
  KEY idx_wa_person2 (person2_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- One line per item. Exactly one of cannabis_code/bluete_code/trim_code/hasch_code/art is set:
-- art = seed/cutting kind (F,R,A,'-') with gewicht = count; art IS NULL marks cannabis products.
-- (position is not unique: seed lines of one strain share a position in Vernichtung.)
CREATE TABLE warenausgang_has_artikel (
  lfd_nr                 BIGINT NOT NULL AUTO_INCREMENT,
  warenausgang_datum     DATETIME NOT NULL,
  warenausgang_person_id INT NOT NULL,
  artikel_id             INT NULL,
  position               INT NOT NULL DEFAULT 0,
  gewicht                DECIMAL(10,2) NOT NULL,   -- grams, or pieces for seeds/cuttings
  cannabis_code          VARCHAR(60) NULL,
  bluete_code            VARCHAR(60) NULL,
  trim_code              VARCHAR(60) NULL,
  hasch_code             VARCHAR(60) NULL,
  art                    CHAR(1) NULL,
  PRIMARY KEY (lfd_nr),
  KEY idx_waa_wa (warenausgang_datum, warenausgang_person_id),
  KEY idx_waa_artikel (artikel_id),
  KEY idx_waa_bluete (bluete_code),
  KEY idx_waa_hasch (hasch_code)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Receipt of seeds/cuttings (supplier name + address are legally required).
CREATE TABLE wareneingang (
  lfd_nr    BIGINT NOT NULL AUTO_INCREMENT,
  datum     DATETIME NOT NULL,
  person_id INT NOT NULL,
  lieferant VARCHAR(200) NOT NULL,
  adresse   TEXT NOT NULL,
  PRIMARY KEY (lfd_nr),
  KEY idx_we_datum (datum)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Joined to wareneingang only by datum (no person column).
CREATE TABLE wareneingang_has_vermehrung (
  lfd_nr             BIGINT NOT NULL AUTO_INCREMENT,
  wareneingang_datum DATETIME NOT NULL,
  artikel_id         INT NOT NULL,
  position           INT NOT NULL DEFAULT 0,
  anzahl             INT NOT NULL,
  art                CHAR(1) NOT NULL,          -- F, R, A, '-' (cutting)
  PRIMARY KEY (lfd_nr),
  KEY idx_wev_datum (wareneingang_datum),
  KEY idx_wev_artikel (artikel_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;
