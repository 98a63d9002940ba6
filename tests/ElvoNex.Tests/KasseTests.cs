/*
 * These xUnit tests check how import records (imda) and cash-register positions (kabp, kare) are
 * read, written, enriched and booked against a shared database. Each test first clears and seeds
 * the tables it asserts on with Datenbank.Fuehre. It then calls an implementation with
 * Datenbank.Parameter and reads results back with Datenbank.Skalar, often joining several columns
 * with the SQL || operator into one comparable string. Helper methods build the shared seed data
 * and positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// xUnit does not run tests of the same collection in parallel, which matters because every
    /// test here deletes and refills shared tables.
    /// </summary>
    [Collection("Datenbank")]
    public class KasseTests
    {
        /// <summary>
        /// Builds one kabp row with the fixed key filiale 10, kasse 1, kast 3, bon 71, position 2.
        /// Its kabp_redgru is an empty string, which the position test expects to come back as
        /// null.
        /// </summary>
        private static Kabp _Position()
        {
            return new Kabp { kabp_key_fili = 10, kabp_kasse = 1, kabp_key_kast = 3, kabp_bonnr = 71, kabp_bonpos = 2, kabp_status = 7, kabp_vk_akt = 50m, kabp_redgru = "", kabp_reklgru = "R" };
        }

        /// <summary>imda: je ein Satz mit Zerlege- und Zuordnungsfehler (nachzubearbeiten), ein gebuchter und einer eines anderen Mandanten.</summary>
        internal static void Importsaetze()
        {
            // Seeds four rows of import number 5 with statuses 1, 2, 9 and 2. Record 4 belongs to
            // mandant 2, so only records 1 and 2 start out as candidates for mandant 1.
            Datenbank.Fuehre(@"DELETE FROM dbo.imda; INSERT INTO dbo.imda (imda_mandant, imda_importtyp, imda_importnr, imda_satznr, imda_status, imda_daten)
                VALUES (1, 1, 5, 1, 1, '@Object=kabp'), (1, 2, 5, 2, 2, 'ZXOSC'), (1, 2, 5, 3, 9, 'ZXOSC'), (2, 2, 5, 4, 2, 'ZXOSC')");
        }

        [Fact]
        public void GebuchterImportsatzStehtNichtMehrZurNachbearbeitungAn()
        {
            Importsaetze();
            var imda = new ImdaImplementation();

            // The arguments 1, 5 and 1 match record 1's import type, import number and record
            // number, so record 1 moves to status 9.
            Assert.False(imda.SetzeStatusFuer(Datenbank.Parameter, 9, 1, 5, 1).HatFehler());

            // With record 1 now at 9, only record 2 is counted. Record 3 at status 9 and record 4
            // of the other mandant are left out.
            Assert.Equal(1, imda.HoleAnzahl(Datenbank.Parameter));
            Assert.Equal(new[] { 2 }, imda.HoleAlleFuerNachbearbeitung(Datenbank.Parameter, new List<Filterkriterium>()).Select(x => x.imda_satznr));
        }

        [Fact]
        public void KassenbonPositionWirdNurGeschriebenWennSieFehlt()
        {
            // Emptying kabp lets the count below prove that only one row exists.
            Datenbank.Fuehre("DELETE FROM dbo.kabp");
            var schreiber = new KabpSchreiber();

            Assert.False(schreiber.SchreibeWennNichtVorhanden(Datenbank.Parameter, _Position()).HatFehler());
            var zweite = _Position();
            zweite.kabp_vk_akt = 99m;
            // The second write has the same key but kabp_vk_akt 99. The asserts show it leaves the
            // existing row untouched, so the price stays 50.
            Assert.False(schreiber.SchreibeWennNichtVorhanden(Datenbank.Parameter, zweite).HatFehler());

            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kabp")));
            Assert.Equal(50m, Convert.ToDecimal(Datenbank.Skalar("SELECT kabp_vk_akt FROM dbo.kabp")));
            // COALESCE turns a null kabp_redgru into the text 'null', so "R|null" means the empty
            // reduction group was stored as null.
            Assert.Equal("R|null", Datenbank.Skalar("SELECT kabp_reklgru || '|' || COALESCE(kabp_redgru, 'null') FROM dbo.kabp"));
            // A null parameter object is rejected with ArgumentNullException rather than returned
            // as an error result.
            Assert.Throws<ArgumentNullException>(() => schreiber.SchreibeWennNichtVorhanden(null, _Position()));
        }

        [Fact]
        public void ReduzierungWirdNurFuerAcaPositionenMitRabattGeschrieben()
        {
            Datenbank.Fuehre("DELETE FROM dbo.kare");
            var position = new InbPosition { kabp_key_fili = 10, kabp_kasse = 1, kabp_key_kast = 3, kabp_bonnr = 71, kabp_bonpos = 2, kabp_redgru = "A",
                kabp_vk_soll = 100m, kabp_vk_akt = 80m, ReduBetragBrutto = 5m, Aktion = "AK1", kabp_rabatt_betrag = 0m, ImportTyp = 2 };
            var schreiber = new KareSchreiber();

            // The first call uses import type 2 with no discount, and the second uses Ipos with a
            // discount of 20. The zero count after both shows neither wrote a kare row.
            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);
            position.kabp_rabatt_betrag = 20m;
            position.ImportTyp = (byte)InbImportTyp.Ipos;
            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);
            Assert.Equal(0L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kare")));

            position.ImportTyp = (byte)InbImportTyp.Aca;
            // Only an Aca position with a discount writes.
            Assert.False(schreiber.SchreibeReduzierungen(Datenbank.Parameter, position).HatFehler());
            position.ReduBetragBrutto = 10m;
            // A second Aca call with ReduBetragBrutto 10 keeps the row count at 1. The row then
            // shows 10, not 5, so the existing row was replaced rather than a new one added.
            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);

            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kare")));
            Assert.Equal("A|10.00|AK1|-30.00", Datenbank.Skalar("SELECT kare_redgru || '|' || kare_redgru_betrag || '|' || kare_aktion || '|' || kare_aktion_betrag FROM dbo.kare"));
        }
        /// <summary>IN-01: Kasse- und MDE-Saetze werden zerlegt und mit Filiale, Personal, Kasse, Kunde und Steuer ergaenzt; unlesbare fallen weg.</summary>
        [Fact]
        public void NachzubearbeitendeKassenpositionenWerdenZerlegtUndErgaenzt()
        {
            // Seeds filiale 810 (number 811, 'Mitte'), personnel 5 'Anna', kassen 1 and 254, and a
            // bon 71 linked to customer 500 'Meier'. It adds a 19 percent rate for country D under
            // key 81 'voll'. Four imda rows of import number 8 follow: a kabp record, an
            // unreadable one, a type 3 one and a star-separated type 6 line.
            Datenbank.Fuehre(@"DELETE FROM dbo.imda; DELETE FROM dbo.fili WHERE fili_key_fili = 810; DELETE FROM dbo.pers; DELETE FROM dbo.kass; DELETE FROM dbo.kabk; DELETE FROM dbo.kund;
                DELETE FROM dbo.mwst WHERE mwst_key_mwst = 810; DELETE FROM dbo.mwkz WHERE mwkz_key_mwkz = 81;
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz, fili_land) VALUES (1, 810, 811, 'Mitte', 'D');
                INSERT INTO dbo.pers VALUES (1, 5, 55, 'Anna');
                INSERT INTO dbo.kass VALUES (1, 810, 1, 'Kasse 1'), (1, 810, 254, 'MDE');
                INSERT INTO dbo.kabk VALUES (810, 1, 3, 71, 500);
                INSERT INTO dbo.kund VALUES (1, 500, 4711, 'Meier');
                INSERT INTO dbo.mwkz (mwkz_key_mwkz, mwkz_bez) VALUES (81, 'voll');
                INSERT INTO dbo.mwst (mwst_key_mwst, mwst_key_mwkz, mwst_land, mwst_proz, mwst_ab) VALUES (810, 81, 'D', 19, '2020-01-01');
                INSERT INTO dbo.imda (imda_mandant, imda_importtyp, imda_importnr, imda_satznr, imda_status, imda_daten) VALUES
                (1, 1, 8, 1, 1, '@Object=kabp, @kabp_key_fili=810, @kabp_kasse=1, @kabp_key_kast=3, @kabp_bonnr=71, @kabp_bonpos=1, @kabp_key_pers=5, @kabp_posart=5, @kabp_mwst=19, @kabp_editdat=2026-12-01, @kabp_vk_akt=49'),
                (1, 1, 8, 2, 1, 'kaputt'), (1, 3, 8, 3, 1, 'x'),
                (1, 6, 8, 4, 2, 'V*2026-12-02*Pumps*4711*38*1*55*Anna*811*Mitte*****m1*m2*59')");

            // The filter restricts the result to import number 8.
            var positionen = new InbPositionErmittler().HoleAlleFuer(Datenbank.Parameter,
                new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "imda_importnr", 8) });

            // Only two positions come back, so the unreadable and type 3 rows drop out. The kabp
            // record gains the filiale number, staff name, register name, customer via kabk and
            // tax label. The type 6 line gets register 254's name 'MDE' but no customer or tax.
            // InvariantCulture keeps the decimal point independent of the machine's culture.
            Assert.Equal(new[] { "Rücknahme|811|Anna|Kasse 1|Meier|voll|49", "Verkauf|811|Anna|MDE|||59" },
                positionen.Select(p => string.Join("|", p.Vorgang, p.FiliFili, p.PersKurz, p.KassBez, p.KundKurz, p.MwSt, p.kabp_vk_akt.ToString(System.Globalization.CultureInfo.InvariantCulture))));
            // The type 6 line carries filiale number 811, yet it resolves to key 810, the same as
            // the kabp record.
            Assert.Equal(new[] { 810, 810 }, positionen.Select(p => p.kabp_key_fili));
            // The line's fields 1, 4711 and 38 are joined into the form quantity*article
            // number+size.
            Assert.Equal("1*4711+38", positionen[1].kabp_eingabe);
            // An empty filter list is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new InbPositionErmittler().HoleAlleFuer(Datenbank.Parameter, new List<Filterkriterium>()));
        }
        /// <summary>
        /// The import type, import number and record number match the single imda row seeded by
        /// _MdeSatzUndArtikel, so booking can update that row.
        /// </summary>
        private static InbPosition _MdeVerkauf(string eingabe)
        {
            return new InbPosition { ImportTyp = 6, ImportNr = 9, SatzNr = 1, kabp_posart = 1, kabp_key_fili = 810, kabp_kasse = 254, kabp_bonpos = 1,
                kabp_eingabe = eingabe, kabp_menge = 2, kabp_vk_soll = 60m, kabp_vk_akt = 50m, kabp_editdat = new DateTime(2026, 12, 2) };
        }

        /// <summary>
        /// Seeds article 'K4711' (key 8100) whose size group K81 maps pos_ref 2 to size 37 and
        /// pos_ref 3 to size 38. It adds stock 5 for filiale 810 at pos_ref 3.
        /// </summary>
        private static void _MdeSatzUndArtikel()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.imda; DELETE FROM dbo.kabp; DELETE FROM dbo.abes WHERE abes_key_agru = 8100;
                DELETE FROM dbo.aaus WHERE aaus_key_agru = 8100; DELETE FROM dbo.agru WHERE agru_key_agru = 8100; DELETE FROM dbo.grps WHERE grps_gg = 'K81';
                INSERT INTO dbo.imda (imda_mandant, imda_importtyp, imda_importnr, imda_satznr, imda_status, imda_daten) VALUES (1, 6, 9, 1, 2, 'V*x');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_libez) VALUES (1, 8100, 'K4711', 'K81', 'Pumps rot');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus) VALUES (1, 8100, 1);
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'K81', 2, '37'), (1, 'K81', 3, '38');
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 810, 8100, 1, 3, 5)");
        }

        /// <summary>IN-02: eine MDE-Position mit Eingabe Menge*Artikelnummer+Groesse wird gefunden, gebucht (Bestand ab) und ist erledigt (imda 9); unvollstaendige nicht.</summary>
        [Fact]
        public void KassenpositionWirdGebuchtFallsMoeglich()
        {
            _MdeSatzUndArtikel();
            var dienst = new InbPositionImplementation();

            // Only the first input resolves: K4711 plus size 38 gives pos_ref 3. The unknown
            // article and the empty input are skipped.
            var ergebnis = dienst.BucheFallsMoeglich(Datenbank.Parameter, new List<InbPosition> { _MdeVerkauf("2*K4711+38"), _MdeVerkauf("2*GIBTSNICHT+38"), _MdeVerkauf("") });

            Assert.Equal(new[] { "8100|1|3|38|Pumps rot" }, ergebnis.Inhalt.Select(p => string.Join("|", p.kabp_key_agru, p.kabp_key_aaus, p.kabp_pos_ref, p.kabp_groesse, p.kabp_memo1)));
            // Selling 2 brings stock from 5 to 3 and sold to 2, and sets the imda row to status 9.
            Assert.Equal("3.000|2.000|9", Datenbank.Skalar("SELECT abes_m_bestand || '|' || abes_m_verkauft || '|' || (SELECT imda_status FROM dbo.imda) FROM dbo.abes WHERE abes_key_agru = 8100"));
            // Booking a single position with empty input returns an error result instead of
            // throwing.
            Assert.True(dienst.Buche(Datenbank.Parameter, _MdeVerkauf("")).HatFehler());

            var bon = _MdeVerkauf("");
            // This position already carries article key, variant and pos_ref, so booking 1 needs
            // no parsing of the empty input.
            bon.ImportTyp = 1; bon.kabp_kasse = 1; bon.kabp_bonnr = 72; bon.kabp_key_agru = 8100; bon.kabp_key_aaus = 1; bon.kabp_pos_ref = 3; bon.kabp_menge = 1;
            Assert.False(dienst.Buche(Datenbank.Parameter, bon).HatFehler());
            // Stock falls from 3 to 2, and one kabp row is written for bon 72.
            Assert.Equal("2.000|1", Datenbank.Skalar("SELECT abes_m_bestand || '|' || (SELECT COUNT(*) FROM dbo.kabp WHERE kabp_bonnr = 72 AND kabp_mandant = 1) FROM dbo.abes WHERE abes_key_agru = 8100"));
        }

        /// <summary>IN-03: eine Position wird verworfen: kabp mit Status 7 und imda-Status 4, in einer Transaktion.</summary>
        [Fact]
        public void KassenpositionWirdAlsErledigtGekennzeichnet()
        {
            _MdeSatzUndArtikel();

            Assert.False(new InbPositionImplementation().SetzeStatusAufErledigt(Datenbank.Parameter, _MdeVerkauf("2*K4711+38")).HatFehler());

            // The imda subquery has no WHERE clause and works because the seed leaves exactly one
            // imda row.
            Assert.Equal("7|4", Datenbank.Skalar("SELECT kabp_status || '|' || (SELECT imda_status FROM dbo.imda) FROM dbo.kabp WHERE kabp_key_fili = 810 AND kabp_kasse = 254"));
        }
    }
}
