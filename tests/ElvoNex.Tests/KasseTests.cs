using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class KasseTests
    {
        private static Kabp _Position()
        {
            return new Kabp { kabp_key_fili = 10, kabp_kasse = 1, kabp_key_kast = 3, kabp_bonnr = 71, kabp_bonpos = 2, kabp_status = 7, kabp_vk_akt = 50m, kabp_redgru = "", kabp_reklgru = "R" };
        }

        /// <summary>imda: je ein Satz mit Zerlege- und Zuordnungsfehler (nachzubearbeiten), ein gebuchter und einer eines anderen Mandanten.</summary>
        internal static void Importsaetze()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.imda; INSERT INTO dbo.imda (imda_mandant, imda_importtyp, imda_importnr, imda_satznr, imda_status, imda_daten)
                VALUES (1, 1, 5, 1, 1, '@Object=kabp'), (1, 2, 5, 2, 2, 'ZXOSC'), (1, 2, 5, 3, 9, 'ZXOSC'), (2, 2, 5, 4, 2, 'ZXOSC')");
        }

        [Fact]
        public void GebuchterImportsatzStehtNichtMehrZurNachbearbeitungAn()
        {
            Importsaetze();
            var imda = new ImdaImplementation();

            Assert.False(imda.SetzeStatusFuer(Datenbank.Parameter, 9, 1, 5, 1).HatFehler());

            Assert.Equal(1, imda.HoleAnzahl(Datenbank.Parameter));
            Assert.Equal(new[] { 2 }, imda.HoleAlleFuerNachbearbeitung(Datenbank.Parameter, new List<Filterkriterium>()).Select(x => x.imda_satznr));
        }

        [Fact]
        public void KassenbonPositionWirdNurGeschriebenWennSieFehlt()
        {
            Datenbank.Fuehre("DELETE FROM dbo.kabp");
            var schreiber = new KabpSchreiber();

            Assert.False(schreiber.SchreibeWennNichtVorhanden(Datenbank.Parameter, _Position()).HatFehler());
            var zweite = _Position();
            zweite.kabp_vk_akt = 99m;
            Assert.False(schreiber.SchreibeWennNichtVorhanden(Datenbank.Parameter, zweite).HatFehler());

            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kabp")));
            Assert.Equal(50m, Convert.ToDecimal(Datenbank.Skalar("SELECT kabp_vk_akt FROM dbo.kabp")));
            Assert.Equal("R|null", Datenbank.Skalar("SELECT kabp_reklgru || '|' || COALESCE(kabp_redgru, 'null') FROM dbo.kabp"));
            Assert.Throws<ArgumentNullException>(() => schreiber.SchreibeWennNichtVorhanden(null, _Position()));
        }

        [Fact]
        public void ReduzierungWirdNurFuerAcaPositionenMitRabattGeschrieben()
        {
            Datenbank.Fuehre("DELETE FROM dbo.kare");
            var position = new InbPosition { kabp_key_fili = 10, kabp_kasse = 1, kabp_key_kast = 3, kabp_bonnr = 71, kabp_bonpos = 2, kabp_redgru = "A",
                kabp_vk_soll = 100m, kabp_vk_akt = 80m, ReduBetragBrutto = 5m, Aktion = "AK1", kabp_rabatt_betrag = 0m, ImportTyp = 2 };
            var schreiber = new KareSchreiber();

            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);
            position.kabp_rabatt_betrag = 20m;
            position.ImportTyp = (byte)InbImportTyp.Ipos;
            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);
            Assert.Equal(0L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kare")));

            position.ImportTyp = (byte)InbImportTyp.Aca;
            Assert.False(schreiber.SchreibeReduzierungen(Datenbank.Parameter, position).HatFehler());
            position.ReduBetragBrutto = 10m;
            schreiber.SchreibeReduzierungen(Datenbank.Parameter, position);

            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.kare")));
            Assert.Equal("A|10.00|AK1|-30.00", Datenbank.Skalar("SELECT kare_redgru || '|' || kare_redgru_betrag || '|' || kare_aktion || '|' || kare_aktion_betrag FROM dbo.kare"));
        }
    }
}
