-- LANTATO: seed rows a new club database needs before the program's first-run screen
-- (load after schema.sql). The first-run screen (LoginPage) creates the club row, person 1
-- (art 1, group 1 Admin), the first breeder and the first strain: none of those are seeded here
-- (a club row would skip the first-run screen).

SET NAMES utf8mb4;

-- Person types; ids hard-coded in the app: 1 member, 2 employee, 3 non-member (no login).
INSERT INTO art (id, art) VALUES
  (1, 'Mitglied'), (2, 'Angestellter'), (3, 'Nicht-Mitglied');

-- Room types; ids hard-coded (AppShell.AktionsNamenCannabis "1".."3"; 3 = drying rooms for Ernte).
INSERT INTO raumart (id, art) VALUES
  (1, 'Vegetativ'), (2, 'Blüte'), (3, 'Trocknung/Verarbeitung');

-- Material types; ids hard-coded (AppShell.MaterialIDs "1"/"2").
INSERT INTO materialart (id, art) VALUES
  (1, 'Verbrauchsmaterial'), (2, 'Elektrogerät');

-- Units. Inside a gruppe the ids grow with the unit size (Datenbank.EinheitenMultiplikator: the
-- smaller id is the smaller unit, factor 1000); kind_id = next smaller unit, multi = factor to it.
INSERT INTO einheit (id, einheit, kind_id, multi, gruppe, reihenfolge) VALUES
  (1, 'ml',    NULL, NULL, 'Volumen', 1),
  (2, 'l',     1,    1000, 'Volumen', 2),
  (3, 'g',     NULL, NULL, 'Gewicht', 1),
  (4, 'kg',    3,    1000, 'Gewicht', 2),
  (5, 'Stück', NULL, NULL, 'Anzahl',  1);

-- Group 1 = Admin: the first user is put into it, the permission screen cannot edit it.
INSERT INTO gruppe (id, gruppe) VALUES (1, 'Admin');

-- Admin has every right: all 23 names of AppShell.BerechtigungArt, read and write.
INSERT INTO gruppe_has_berechtigung (gruppe_id, berechtigung_art, lesen, schreiben) VALUES
  (1,'Anbau_Anbau',1,1), (1,'Anbau_Pflege',1,1), (1,'Anbau_Ernte',1,1), (1,'Anbau_Trocknung',1,1),
  (1,'THC',1,1), (1,'Verarbeitung',1,1), (1,'Vernichtung',1,1), (1,'Historie',1,1),
  (1,'Übersicht',1,1), (1,'Warenausgang',1,1), (1,'Wareneingang',1,1), (1,'Transport',1,1),
  (1,'Bestand',1,1), (1,'Verw_Artikel',1,1), (1,'Verw_Material',1,1), (1,'Verw_Raum',1,1),
  (1,'Verw_Züchter',1,1), (1,'Verw_Club',1,1), (1,'Verw_Personen',1,1),
  (1,'Verw_Berechtigung',1,1), (1,'Einstellungen',1,1), (1,'Berichte',1,1), (1,'Statistik',1,1);

-- One room per room type: a new room can only be saved starting from an existing one (a blank
-- form sends "... WHERE raumart_id =  AND id !=  ..."), and every Vernichtung diary entry is
-- written with raum_id = 1.
INSERT INTO raum (id, raumart_id, name, beschreibung, maximum) VALUES
  (1, 1, 'Vegetativ', '', 50),
  (2, 2, 'Blüte', '', 50),
  (3, 3, 'Trocknung', '', 200);

-- The one settings row (KCanG limits). max_cannabis_tag must not be 0 (licence check);
-- druck_* are names of DruckCode.Design (Methoden.Druck.cs); druck_beipack '0' never, '1' always,
-- '2' yes (changeable), '3' no (changeable); strompreis EUR/kWh; mhd and filter_uebersicht in months.
INSERT INTO einstellungen (id, max_cannabis_tag, max_cannabis_monat_18, max_cannabis_monat_21, max_thc_18,
  max_steckling_monat, max_samen_monat, max_sam_setz_monat, druck_beipack, info_beipack, strompreis,
  mhd, filter_uebersicht, druck_cannabis, druck_bluete, druck_trim, druck_hasch) VALUES
  (1, 25, 30, 50, 10, 5, 7, 5, '2',
   'Hinweise zum Konsum, zum Jugendschutz und zu Beratungsstellen (Text des Clubs)', 0.3000,
   12, 3, 'QR_50_80', 'QR_50_80', 'QR_50_80', 'QR_50_80');
