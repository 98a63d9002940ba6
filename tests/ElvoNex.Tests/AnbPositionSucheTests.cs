/*
 * Unit test of AnbPositionenSucher without a database: five positions, one of each kind, are
 * filtered and then split into the search lists for order, goods receipt, DesAdv and new article.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung;
using GlobaleDefinitionen;
using Xunit;

namespace ElvoNex.Tests
{
    public class AnbPositionSucheTests
    {
        [Fact]
        public void SucherTeiltDiePositionenNachIhrerSuchartAuf()
        {
            var mitAuftrag = new AnbPosition { BestellNr = 600, LfdNr = 1, KeyAgru = 300 };
            var wareneingang = new AnbPosition { BestellNr = 600, LfdNr = 2, KeyAgru = 301, KeyWkop = 5, KeyWpar = 1 };
            var desAdv = new AnbPosition { KeyAgru = 302, DesAdvMenge = 4,
                Groessen = new List<AnbPositionGroesse> { new AnbPositionGroesse { KeyDadk = 8, KeyDadp = 1 }, new AnbPositionGroesse { KeyDadk = 8, KeyDadp = 2 } } };
            var neu = new AnbPosition { KeyAgru = 303 };
            var offen = new AnbPosition { KeyAgru = 304, Offen = 2 };
            var sucher = new AnbPositionenSucher();

            // The input comes in reverse order; the expected list drops the position with Offen =
            // 2 and keeps the other four in the order mitAuftrag, wareneingang, desAdv, neu.
            var aktualisierbar = sucher.ErmittleAktualisierbarePositionen(new List<AnbPosition> { offen, neu, desAdv, wareneingang, mitAuftrag });
            Assert.Equal(new[] { mitAuftrag, wareneingang, desAdv, neu }, aktualisierbar);

            var parameter = sucher.Erstelle(aktualisierbar);
            Assert.Equal("600/1", string.Join(",", parameter.SuchpositionenMitAuftrag.Select(x => x.BestellNr + "/" + x.LaufendeNr)));
            // The wareneingang position has a BestellNr yet lands in the list without order,
            // identified by article, wkop and wpar.
            Assert.Equal("301:5:1", string.Join(",", parameter.SuchpositionenOhneAuftrag.Select(x => x.KeyAgru + ":" + x.KeyWkop + ":" + x.KeyWpar)));
            // Both DesAdv sizes share header 8, so they form one entry with line keys 1 and 2.
            Assert.Equal("8:1,2", string.Join(";", parameter.SuchpositionenFuerDesAdv.Select(x => x.KeyDadk + ":" + string.Join(",", x.KeyDadpListe))));
            // ohne Auftrag und DesAdv: je Artikel eine Suchposition fuer neue Artikel (die DesAdv-Position zaehlt nicht mit)
            Assert.Equal(new[] { 303 }, parameter.SuchpositionenFuerNeuenArtikel.Select(x => x.KeyAgru));
        }
    }
}
