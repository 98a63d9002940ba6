/*
 * Exercises the generic data access layer against the real database, mostly through the impr
 * table. It covers translating filter criteria to parameterized SQL, filtered reads, saves and
 * deletes driven by each row's ElementStatus, an insert-or-update helper on bril, and transaction
 * rollback. xUnit builds a new instance per test, so the constructor empties impr before every
 * test. Each test then seeds its own rows through _Meldung. _Keys reduces a filtered read to a
 * sorted key array, so assertions do not depend on row order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class DatenzugriffTests
    {
        /// <summary>
        /// The transaction test rebinds this instance to a session's database access and later
        /// rebinds it to a factory access before reading.
        /// </summary>
        private readonly ImprImplementation _Dienst = new ImprImplementation();

        public DatenzugriffTests()
        {
            Datenbank.Fuehre("DELETE FROM dbo.impr");
        }

        private static Impr _Meldung(int key, int fili, string status, string text = null)
        {
            // Status Neu makes Speichere insert the row. The day of the date equals the key, so a
            // key outside 1 to 31 makes the DateTime constructor throw.
            return new Impr { impr_key_impr = key, impr_key_fili = fili, impr_status = status, impr_text = text, impr_datum = new DateTime(2026, 1, key), Status = ElementStatus.Neu };
        }

        private int[] _Keys(params Filterkriterium[] filter)
        {
            // Sorting matters because the read returns rows in no asserted order.
            return _Dienst.HoleAlleFuerFilter(Datenbank.Parameter, filter).Select(x => x.impr_key_impr).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void FilterWerdenZuParametrisiertemSql()
        {
            // The converter keeps state: after Wandle, its Parameter dictionary holds the values
            // in the order of the @f0, @f1, … placeholders in the returned SQL.
            var wandler = new FilterWandler();
            var sql = wandler.Wandle(new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.UND, Operator = "=", Tabellenfeld = "a", Wert = 1 },
                new Filterkriterium
                {
                    FilterListe = new List<Filterkriterium>
                    {
                        new Filterkriterium { Filtertyp = Filtertyp.ODER, Operator = Operator.IstNull, Tabellenfeld = "b" },
                        new Filterkriterium { Filtertyp = Filtertyp.Oder, Operator = Operator.SelectIn, Tabellenfeld = "c", Wert = new[] { 2, 3 } }
                    }
                },
                new Filterkriterium { Operator = Operator.Like, Tabellenfeld = "d", Wert = "x%" }
            });

            // Top-level criteria are joined with AND, including those with no Filtertyp set. The
            // nested FilterListe becomes a parenthesized OR group. IstNull takes no parameter.
            // SelectIn expands the two-element array into @f1 and @f2.
            Assert.Equal("a = @f0 AND (b IS NULL OR c IN (@f1, @f2)) AND d LIKE @f3", sql);
            // Four values for four placeholders: the IS NULL criterion contributes none, and the
            // IN list contributes two.
            Assert.Equal(new object[] { 1, 2, 3, "x%" }, wandler.Parameter.Values.ToArray());
            // A null list gives an empty string rather than an exception.
            Assert.Equal(string.Empty, wandler.Wandle(null));
        }

        [Fact]
        public void HoleAlleFuerFilterWendetDieFilterAufDieTabelleAn()
        {
            _Dienst.SpeichereListe(Datenbank.Parameter, new List<Impr> { _Meldung(1, 10, "OK"), _Meldung(2, 20, "F"), _Meldung(3, 30, "F", "x") });

            Assert.Equal(new[] { 1, 2, 3 }, _Keys());
            // Status "F" is held by keys 2 and 3.
            Assert.Equal(new[] { 2, 3 }, _Keys(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "impr_status", "F")));
            // In the OR group, key 1 matches through fili 10 < 15 and key 3 through its non-null
            // text. Key 2 (fili 20, no text) matches neither.
            Assert.Equal(new[] { 1, 3 }, _Keys(new Filterkriterium
            {
                FilterListe = new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.KleinerAls, "impr_key_fili", 15),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNichtNull, "impr_text")
                }
            }));
            // Excluding filialen 10 and 30 leaves only fili 20, which is key 2.
            Assert.Equal(new[] { 2 }, _Keys(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectNotIn, "impr_key_fili", new List<int> { 10, 30 })));
            // Only key 3 carries the text "x", and the search for "x" is expected to find just
            // that row.
            Assert.Equal(new[] { 3 }, _Dienst.HoleSuchergebnis(Datenbank.Parameter, "x", 5).Select(x => x.impr_key_impr));
        }

        [Fact]
        public void SpeichereAendertUndLoeschtNachStatus()
        {
            _Dienst.SpeichereListe(Datenbank.Parameter, new List<Impr> { _Meldung(1, 10, "OK"), _Meldung(2, 20, "OK"), _Meldung(3, 30, "OK") });

            var geaendert = _Dienst.HoleAlleFuerFilter(Datenbank.Parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "impr_key_impr", 2)).Single();
            // Rows read back come out as Unveraendert. The test therefore sets Geaendert itself
            // before saving, so that Speichere writes an update.
            Assert.Equal(ElementStatus.Unveraendert, geaendert.Status);
            geaendert.impr_status = "F";
            geaendert.Status = ElementStatus.Geaendert;
            Assert.False(_Dienst.Speichere(Datenbank.Parameter, geaendert).HatFehler());
            Assert.Equal(new[] { "OK", "F", "OK" }, _Dienst.HoleAlle(Datenbank.Parameter).OrderBy(x => x.impr_key_impr).Select(x => x.impr_status));

            Assert.False(_Dienst.Loesche(Datenbank.Parameter, geaendert).HatFehler());
            // Loesche removes key 2 and the filter fili >= 30 removes key 3, which leaves key 1.
            _Dienst.LoescheFuerFilter(Datenbank.Parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.GroesserGleich, "impr_key_fili", 30));
            Assert.Equal(new[] { 1 }, _Keys());

            // Inserting a second Neu row with the existing key 1 is reported through the returned
            // error object, not thrown.
            var doppelt = _Dienst.Speichere(Datenbank.Parameter, _Meldung(1, 10, "OK"));
            Assert.True(doppelt.HatFehler());
        }

        [Fact]
        public void SpeichereOderAktualisiereFuegtNurEinWennNichtsPasst()
        {
            // The constructor clears only impr, so this test clears bril itself.
            Datenbank.Fuehre("DELETE FROM dbo.bril");
            var bril = new BrilImplementation();

            bril.SpeicherePfadFuer(7, "/a");
            bril.SpeicherePfadFuer(7, "/b");
            bril.SpeicherePfadFuer(8, "/c");

            // The second call for Haendler 7 replaces "/a" instead of adding a row, and 8 gets a
            // new row. int + string concatenation yields "7/b" and "8/c".
            Assert.Equal(new[] { "7/b", "8/c" }, bril.HoleAlle(Datenbank.Parameter).OrderBy(x => x.bril_haendlerid).Select(x => x.bril_haendlerid + x.bril_pfad));
        }

        [Fact]
        public void FuehreInTransaktionAusRolltBeiFehlerUndAusnahmeZurueck()
        {
            var session = new DbSessionFactory().CreateSession();
            // Curried helper: a key gives a unit of work that binds _Dienst to the transaction's
            // database access, so the insert runs inside that transaction.
            Func<int, Func<IDbZugriff, FehlerObjekt>> schreibe = key => dbZugriff =>
            {
                _Dienst.InitialisiereImplementation(dbZugriff);
                return _Dienst.Speichere(Datenbank.Parameter, _Meldung(key, 1, "OK"));
            };

            Assert.False(session.FuehreInTransaktionAus(schreibe(1)).HatFehler());
            // A unit of work that returns an error object after inserting key 2 is expected to
            // roll that insert back and hand the error on.
            var fehler = session.FuehreInTransaktionAus(dbZugriff =>
            {
                schreibe(2)(dbZugriff);
                return new FehlerObjekt("abgebrochen");
            });
            Assert.True(fehler.HatFehler());
            // An exception after inserting key 3 is expected to roll back and propagate unchanged
            // to the caller.
            Assert.Throws<InvalidOperationException>(() => session.FuehreInTransaktionAus(dbZugriff =>
            {
                schreibe(3)(dbZugriff);
                throw new InvalidOperationException();
            }));

            // Rebinding to a fresh factory access reads the committed state, in which only key 1
            // remains.
            _Dienst.InitialisiereImplementation(DatenzugriffFabrik.ErzeugeDbZugriff());
            Assert.Equal(new[] { 1 }, _Keys());
        }
    }
}
