/*
 * Tests NOS (never-out-of-stock) article management against the database. It covers the supplier
 * link per article, min and max stock per branch, the supplier's active period, NOS properties per
 * article variant, and the plain `noei` and `nosm` stores. Every test builds its data with
 * `_Grunddaten` or its own delete-and-insert first, so the tests do not depend on each other's
 * leftovers. The shared collection keeps them from running in parallel on the same database.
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
    /// xUnit does not run tests of one collection in parallel, and each of these tests clears and
    /// refills shared tables.
    /// </summary>
    [Collection("Datenbank")]
    public class NosTests
    {
        private static void _Grunddaten(string noseEnde)
        {
            // `noseEnde` is pasted into the SQL as the supplier's NOS end date, so callers pass an
            // SQL expression such as "NULL" (open-ended) or "CURRENT_DATE - 1" (ended yesterday).
            // Article 100 starts as not NOS-active, and branch 10 starts with min 1 / max 2.
            Datenbank.Fuehre(@"DELETE FROM dbo.nose; DELETE FROM dbo.nosl; DELETE FROM dbo.abes; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.lief;
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'LiefA'), (1, 6, 'LiefB');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_nos_aktiv) VALUES (1, 100, 1, false), (1, 101, 1, true);
                INSERT INTO dbo.nose (nose_mandant, nose_key_lief, nose_aktiv, nose_start_datum, nose_end_datum) VALUES (1, 5, true, CURRENT_DATE - 10, " + noseEnde + @");
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_min_best, abes_max_best) VALUES (1, 10, 100, 1, 3, 1, 2);");
        }

        private static ArtikelNosInfo _Info(int keyLief, params ArtikelInfoNosMengen[] mengen)
        {
            // The info always targets article 100, variant 1, with the start procedure switched
            // off. Supplier and branch quantities vary per test.
            return new ArtikelNosInfo { KeyAgru = 100, KeyAaus = 1, KeyLief = keyLief, OhneStartVorgang = true, Mengen = mengen.ToList() };
        }

        [Fact]
        public void SpeichereNosFuerSchreibtNoslAausUndAbes()
        {
            _Grunddaten("NULL");
            var nos = new NosArtikelVerwaltungImplementation();
            // Branch 10 already has a stock row, while branch 11 has none, so this call both
            // updates and inserts.
            var fehler = nos.SpeichereNosFuer(Datenbank.Parameter, _Info(5,
                new ArtikelInfoNosMengen { KeyFili = 10, PosRef = 3, MinMenge = 0, MaxMenge = 6 },
                new ArtikelInfoNosMengen { KeyFili = 11, PosRef = 4, MinMenge = 2, MaxMenge = 4 }), true);

            Assert.False(fehler.HatFehler());
            // The link row stores supplier 5 and the start-procedure flag.
            Assert.Equal("5|True", Datenbank.Skalar("SELECT nosl_key_lief || '|' || CASE WHEN nosl_ohne_startvorgang THEN 'True' ELSE 'False' END FROM dbo.nosl WHERE nosl_mandant = 1 AND nosl_key_agru = 100"));
            // Saving with the last argument set to true marks the variant as NOS-active.
            Assert.Equal(true, Datenbank.Skalar("SELECT aaus_nos_aktiv FROM dbo.aaus WHERE aaus_key_agru = 100"));
            // Minmenge 0 laesst die bisherige stehen
            Assert.Equal("1.000|6.000", Datenbank.Skalar("SELECT abes_min_best || '|' || abes_max_best FROM dbo.abes WHERE abes_key_fili = 10"));
            // Branch 11 gets a new stock row with position reference 4 and min 2 / max 4.
            Assert.Equal("2.000|4.000", Datenbank.Skalar("SELECT abes_min_best || '|' || abes_max_best FROM dbo.abes WHERE abes_mandant = 1 AND abes_key_fili = 11 AND abes_pos_ref = 4"));

            var info = nos.LiefereNosStatusFuer(Datenbank.Parameter, 100, 1, 5);
            Assert.Equal("LiefA", info.Lieferant);
            // Supplier 5 counts as NOS-active because its `nose` row is active and open-ended
            // since 10 days ago.
            Assert.True(info.NosAktiv && info.NosAutoAktiv && info.IstDerLieferantNosAktiv && info.OhneStartVorgang);

            // anderer Lieferant: der nosl-Satz wird ersetzt
            Assert.False(nos.SpeichereNosFuer(Datenbank.Parameter, _Info(6), false).HatFehler());
            // Supplier 6 replaces supplier 5 in the single link row rather than adding a second
            // one.
            Assert.Equal(6L, Convert.ToInt64(Datenbank.Skalar("SELECT nosl_key_lief FROM dbo.nosl WHERE nosl_key_agru = 100")));
            // With `false`, the variant's NOS flag is switched off again.
            Assert.Equal(false, Datenbank.Skalar("SELECT aaus_nos_aktiv FROM dbo.aaus WHERE aaus_key_agru = 100"));
            // Supplier 6 has no `nose` row, so it is not NOS-active.
            Assert.False(nos.IstDerLieferantNosAktiv(Datenbank.Parameter, 100, 1, 6));
        }

        [Fact]
        public void MinUeberMaxBrichtDieTransaktionAb()
        {
            _Grunddaten("NULL");
            // The first entry would insert a row for branch 11, and the second entry has min 5
            // above max 4.
            var fehler = new NosArtikelVerwaltungImplementation().SpeichereNosFuer(Datenbank.Parameter, _Info(5,
                new ArtikelInfoNosMengen { KeyFili = 11, PosRef = 4, MinMenge = 2, MaxMenge = 4 },
                new ArtikelInfoNosMengen { KeyFili = 10, PosRef = 3, MinMenge = 5, MaxMenge = 4 }), true);

            Assert.True(fehler.HatFehler());
            // Only the seeded branch 10 row remains, so the branch 11 insert was rolled back with
            // the failing entry.
            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.abes")));
            // Supplier key 0 throws an `ArgumentException` instead of returning an error result.
            Assert.Throws<ArgumentException>(() => new NosArtikelVerwaltungImplementation().SpeichereNosFuer(Datenbank.Parameter, _Info(0), true));
        }

        [Fact]
        public void LieferantNurNosAktivImZeitraumUndMitNosl()
        {
            _Grunddaten("CURRENT_DATE - 1");
            var nos = new NosArtikelVerwaltungImplementation();
            // The supplier's NOS period ended yesterday, so it is inactive.
            Assert.False(nos.IstDerLieferantNosAktiv(Datenbank.Parameter, 100, 1, 5));

            _Grunddaten("NULL");
            Assert.True(nos.IstDerLieferantNosAktiv(Datenbank.Parameter, 100, 1, 5));
            // `_Grunddaten` deleted all `nosl` rows, so the status carries no start-procedure flag
            // from a link.
            Assert.False(nos.LiefereNosStatusFuer(Datenbank.Parameter, 100, 1, 5).OhneStartVorgang);
        }

        [Fact]
        public void NosEigenschaftSchreibtAttrUndAaus()
        {
            _Grunddaten("NULL");
            // A property 'alt' already exists for article 100 and must be overwritten.
            Datenbank.Fuehre("INSERT INTO dbo.attr (attr_mandant, attr_key_agru, attr_key_aaus, attr_noei_eigenschaft) VALUES (1, 100, 1, 'alt')");
            var liste = new List<NosEigenschaft>
            {
                new NosEigenschaft { agru_key_agru = 100, aaus_key_aaus = 1, noei_eigenschaft = "Basis", aaus_NOS_Aktiv = true },
                new NosEigenschaft { agru_key_agru = 101, aaus_key_aaus = 1, noei_eigenschaft = "Saison", aaus_NOS_Aktiv = false }
            };
            var dienst = new NosEigenschaftImplementation();
            // The list call writes the properties to `attr`, and the NOS-active call writes the
            // flags to `aaus`. Both take the same list.
            Assert.False(dienst.SpeichereListe(Datenbank.Parameter, liste).HatFehler());
            Assert.False(dienst.SpeichereNosAktiv(Datenbank.Parameter, liste).HatFehler());

            var gelesen = dienst.HoleAlleFuerFilter(Datenbank.Parameter, new List<Filterkriterium>()).OrderBy(x => x.agru_key_agru).ToList();
            // Reading with an empty filter returns both variants, and the order is fixed by
            // article key.
            Assert.Equal(new[] { "Basis|True", "Saison|False" }, gelesen.Select(x => x.noei_eigenschaft + "|" + x.aaus_NOS_Aktiv));
            // Article 101 had no `attr` row before, and the saved row has `attr_oss` set.
            Assert.Equal(true, Datenbank.Skalar("SELECT attr_oss FROM dbo.attr WHERE attr_key_agru = 101"));
        }

        [Fact]
        public void NoeiSpeichernUndLesen()
        {
            Datenbank.Fuehre("DELETE FROM dbo.noei");
            var noei = new NoeiImplementation();
            Assert.False(noei.Speichere(Datenbank.Parameter, new Noei { noei_mandant = 1, noei_key_noei = 3, noei_eigenschaft = "Basis", Status = ElementStatus.Neu }).HatFehler());
            Assert.Equal("Basis", noei.HoleAlle(Datenbank.Parameter).Single().noei_eigenschaft);
        }

        [Fact]
        public void NosmLieferantSpeichernUndLesen()
        {
            Datenbank.Fuehre("DELETE FROM dbo.nosm");
            var nosm = new NosmImplementation();
            Assert.False(nosm.Speichere(Datenbank.Parameter, new Nosm { nosm_mandant = 1, nosm_key_lief = 5, nosm_aktiv = true, Status = ElementStatus.Neu }).HatFehler());
            // The filter selects supplier 5 with an AND equality on `nosm_key_lief`.
            var filter = new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "nosm_key_lief", 5) };
            Assert.True(nosm.HoleAlleFuerFilter(Datenbank.Parameter, filter).Single().nosm_aktiv);
        }
    }
}
