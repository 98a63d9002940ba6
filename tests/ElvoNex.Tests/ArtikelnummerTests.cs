/*
 * Tests the article number service against the database: building a number from the position
 * layout in dbo.arau, reading a number back into its parts, grouping layout elements, the season
 * and FEDAS parts, handing out the next free number, and creating the service only when a layout
 * exists. xUnit builds a new instance for each test, so the constructor wipes and reseeds the
 * tables every time. Each test therefore starts from the same ten-position layout, one Warengruppe
 * and two colors. Tests that need another layout replace dbo.arau themselves.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Tests in the "Datenbank" collection run one after another, so these table wipes cannot run
    /// at the same time as those of other database test classes.
    /// </summary>
    [Collection("Datenbank")]
    public class ArtikelnummerTests
    {
        // Aufbau: 1-2 Warengruppe, 3 Sonderzeichen '-', 4-6 Farbe, 7-10 laufende Nummer
        private static readonly int[] _Aufbau = { 102, 102, 201, 1, 1, 1, 200, 200, 200, 200 };

        /// <summary>
        /// Runs before every test, so each test sees the same seeded rows whatever earlier tests
        /// left behind.
        /// </summary>
        public ArtikelnummerTests()
        {
            Datenbank.Fuehre("DELETE FROM dbo.arau; DELETE FROM dbo.wgru; DELETE FROM dbo.farb; DELETE FROM dbo.agru; DELETE FROM dbo.sais; DELETE FROM dbo.fedas");
            for (var i = 0; i < _Aufbau.Length; i++)
            {
                // Index i becomes layout position i + 1, so the first row is (1, 1, 102) and the
                // last is (1, 10, 200).
                Datenbank.Fuehre($"INSERT INTO dbo.arau VALUES (1, {i + 1}, {_Aufbau[i]})");
            }
            // The last value of the Warengruppe row equals the code of the FEDAS row that
            // SaisonUndFedasWerdenAusIhrenStammdatenGesetzt inserts, and that test expects this
            // Warengruppe back.
            Datenbank.Fuehre(@"INSERT INTO dbo.wgru VALUES (1, 'SH', 'Schuhe', '312100');
                INSERT INTO dbo.farb VALUES (1, 'ROT', 'Rot'), (1, 'BLA', 'Blau');");
        }

        private static Artikel _Artikel(string anr, string farbe, ElementStatus status = ElementStatus.Unveraendert)
        {
            return new Artikel
            {
                Status = status,
                Grunddaten = new Agru { agru_anr = anr, agru_warengrp = "SH" },
                Ausfuehrung = new Aaus { aaus_farbe = farbe }
            };
        }

        [Fact]
        public void ErmittleArtikelnummerAusBautDieNummerNachDemAufbau()
        {
            var dienst = new ArtikelnummerVerwalterImplementation();

            // A new article without a number gets SH, '-', ROT and the running number 0001, giving
            // "SH-ROT0001".
            Assert.Equal("SH-ROT0001", dienst.ErmittleArtikelnummerAus(Datenbank.Parameter, _Artikel(null, "ROT", ElementStatus.Neu), true));
            // With false, the running number 0005 is kept from the existing number and only the
            // color part changes to BLA.
            Assert.Equal("SH-BLA0005", dienst.ErmittleArtikelnummerAus(Datenbank.Parameter, _Artikel("SH-ROT0005", "BLA"), false));
            // With true, the same article gets a fresh running number; with dbo.agru emptied by
            // the constructor, that number is 0001.
            Assert.Equal("SH-BLA0001", dienst.ErmittleArtikelnummerAus(Datenbank.Parameter, _Artikel("SH-ROT0005", "BLA"), true));
            // A null parameter object is rejected with ArgumentNullException.
            Assert.Throws<System.ArgumentNullException>(() => dienst.ErmittleArtikelnummerAus(null, _Artikel(null, "ROT"), true));
        }

        [Fact]
        public void EinFehlenderBestandteilBehaeltSeineLeerzeichenUeberWcf()
        {
            // Aufbau mit 16 Stellen: 1-4 Warengruppe, 5 '-', 6-13 Farbe (fehlt im Artikel), 14-16 laufende Nummer
            Datenbank.Fuehre("DELETE FROM dbo.arau; INSERT INTO dbo.arau SELECT 1, i, CASE WHEN i <= 4 THEN 102 WHEN i = 5 THEN 201 WHEN i <= 13 THEN 1 ELSE 200 END FROM generate_series(1, 16) i");
            // The call goes through a service channel instead of a direct instance, so the result
            // is checked after it has been sent across and back.
            var nummer = Dienste.Kanal<IArtikelnummerVerwalterService>("ArtikelnummerVerwalterImplementation").ErmittleArtikelnummerAus(Datenbank.Parameter, _Artikel(null, null, ElementStatus.Neu), true);
            // SH is padded to the four Warengruppe positions, the missing color becomes eight
            // spaces and the running number fills the last three positions as 001. These blanks
            // must survive the transfer.
            Assert.Equal("SH  -        001", nummer);
        }

        [Fact]
        public void ErmittleArtikelnummerInformationenAusLiestDieTeileZurueck()
        {
            var information = new ArtikelnummerVerwalterImplementation().ErmittleArtikelnummerInformationenAus(Datenbank.Parameter, _Artikel("SH-ROT0005", "ROT"));

            Assert.Equal("SH-ROT0005", information.Artikelnummer);
            // The entries follow the layout order, and each one gives the property, the value and
            // the name.
            Assert.Equal(new[] { "Warengruppe SH Schuhe", "Farbe ROT Rot", "Lfdnr 0005 LaufendeNummer" },
                information.EigenschaftsInformationen.Select(x => x.Artikeleigenschaft + " " + x.Wert + " " + x.Bezeichnung));

            var unbekannt = new ArtikelnummerVerwalterImplementation().ErmittleArtikelnummerInformationenAus(Datenbank.Parameter, _Artikel("SH-GRN0005", "GRN"));
            // GRN has no row in dbo.farb, so its three positions come back blank while the other
            // parts stay.
            Assert.Equal("SH-   0005", unbekannt.Artikelnummer);

            // Ohne Farbe im Artikel kommt der Bestandteil aus der Nummer
            var ohneFarbe = new ArtikelnummerVerwalterImplementation().ErmittleArtikelnummerInformationenAus(Datenbank.Parameter, _Artikel("SH-ROT0005", null));
            // Index 1 is the color entry, the second part of the layout.
            Assert.Equal("SH-ROT0005 Farbe ROT", ohneFarbe.Artikelnummer + " " + ohneFarbe.EigenschaftsInformationen[1].Artikeleigenschaft + " " + ohneFarbe.EigenschaftsInformationen[1].Wert);
        }

        [Fact]
        public void GruppierungsElementeFassenFedasUndGleicheElementeZusammen()
        {
            // The positions are built as 1 to 8 and then reversed, so ErstelleListe has to order
            // them by arau_position itself.
            var aufbau = new[] { 18, 15, 16, 16, 17, 17, 200, 200 }.Select((e, i) => new Arau { arau_position = (byte)(i + 1), arau_element = e }).Reverse().ToList();

            var liste = new GruppierungsElementListenErsteller().ErstelleListe(aufbau);

            // Positions 1 to 6 carry four different element numbers but form one group reported as
            // 15, at zero-based index 0 with length 6. The two 200 positions form the second group
            // at index 6 with length 2.
            Assert.Equal(new[] { "15:0:6", "200:6:2" }, liste.Select(x => x.Eigenschaft + ":" + x.Index + ":" + x.Laenge));
            // The caller's list keeps its reversed order, so ErstelleListe does not sort it in
            // place.
            Assert.Equal(18, aufbau.Last().arau_element);
            Assert.Empty(new GruppierungsElementListenErsteller().ErstelleListe(new List<Arau>()));
        }

        [Fact]
        public void SaisonUndFedasWerdenAusIhrenStammdatenGesetzt()
        {
            // The two season rows share the value 7, under keys 4 and 9.
            Datenbank.Fuehre(@"INSERT INTO dbo.sais VALUES (1, 4, 7, 'Sommer'), (1, 9, 7, 'Sommer neu');
                INSERT INTO dbo.fedas VALUES ('312100', '3', 'Schuhe', '12', 'Outdoor', '10', 'Halbschuh', '0', 'Sonstige', 'Outdoor Halbschuh')");
            var artikel = _Artikel(null, "ROT");
            artikel.Grunddaten.agru_key_saison = 4;
            artikel.Grunddaten.agru_fkat = "3";
            artikel.Grunddaten.agru_ferl = "12";
            artikel.Grunddaten.agru_fhpt = "10";
            artikel.Grunddaten.agru_funt = "0";
            // The season takes the first two characters and FEDAS takes the next six, which
            // together make "07312100" below.
            var saison = new ArtikelnummerBestandteilSais { Startindex = 0, Laenge = 2 };
            var fedas = new ArtikelnummerBestandteilFedas { Startindex = 2, Laenge = 6 };

            // Season key 4 has the value 7, which is written two characters wide as "07".
            Assert.Equal("07", saison.Ermittle(Datenbank.Parameter, artikel).Inhalt);
            // The four FEDAS fields of the article select the FEDAS row, and that row's code is
            // returned.
            Assert.Equal("312100", fedas.Ermittle(Datenbank.Parameter, artikel).Inhalt);

            var information = new ArtikelnummerInformation { Artikel = artikel, Artikelnummer = "07312100", EigenschaftsInformationen = new List<EigenschaftsInformation>() };
            saison.Setze(Datenbank.Parameter, information);
            fedas.Setze(Datenbank.Parameter, information);
            // Reading "07" back reports season key 9, not the article's key 4. The FEDAS part adds
            // one entry per level plus the text entry, followed by the Warengruppe whose code
            // equals the FEDAS code.
            Assert.Equal(new[] { "Saison 7 9", "fedasKategorie 3 Schuhe", "fedasErlebnis 12 Outdoor", "fedasHauptprodukt 10 Halbschuh", "fedasUntergruppe 0 Sonstige", "fedasText 0 Outdoor Halbschuh", "Warengruppe SH Schuhe" },
                information.EigenschaftsInformationen.Select(x => x.Artikeleigenschaft + " " + x.Wert + " " + (x.Schluessel ?? x.Bezeichnung)));
        }

        [Fact]
        public void ArtikelnummerSetzerVergibtDieNaechsteFreieNummer()
        {
            // The third number belongs to mandant 2.
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 1, 'SH-ROT0001'), (1, 2, 'SH-ROT0002'), (2, 3, 'SH-ROT0003')");
            var setzer = new ArtikelnummerSetzer();

            var geaendert = _Artikel("SH-ROT0001", "ROT");
            geaendert.ArtikelnummerHatSichGeaendert = true;
            // 0001 and 0002 are taken in mandant 1, so the changed article gets 0003; the row in
            // mandant 2 does not block that number.
            Assert.Equal("SH-ROT0003", setzer.SetzeArtikelnummerIn(Datenbank.Parameter, geaendert, 7, 4).Grunddaten.agru_anr);

            var frei = _Artikel("SH-BLA0001", "BLA");
            frei.ArtikelnummerHatSichGeaendert = true;
            // A number that no row uses is kept as given.
            Assert.Equal("SH-BLA0001", setzer.SetzeArtikelnummerIn(Datenbank.Parameter, frei, 7, 4).Grunddaten.agru_anr);
        }

        [Fact]
        public void ArtikelnummerVerwalterErzeugerBrauchtEinenAufbau()
        {
            var erzeuger = new ArtikelnummerVerwalterErzeuger();
            Assert.NotNull(erzeuger.Erzeuge(Datenbank.Parameter));
            Assert.False(erzeuger.Fehler.HatFehler());

            Datenbank.Fuehre("DELETE FROM dbo.arau");
            // With no layout rows, Erzeuge returns null and records the reason in Fehler.
            Assert.Null(erzeuger.Erzeuge(Datenbank.Parameter));
            Assert.Equal("Es konnte kein Artikelnummeraufbau ermittelt werden.", erzeuger.Fehler.ToString());
        }
    }
}
