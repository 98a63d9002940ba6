/*
 * Books returned selections inside one transaction from the session factory. For each booking, the
 * selection position is reduced first. Only if that row exists is the branch stock raised: by
 * update, or by insert when no stock row matches. One shared parameter dictionary feeds all three
 * statements, and each statement uses only the names it needs. The first booking whose selection
 * position is missing stops the loop, and its error becomes the result.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht die Artikel zurueckgenommener Auswahlen in einer Transaktion: Bestand (abes) der Filiale + Menge, die Auswahlposition
    /// (awal) um die Menge verringert, bei 0 erledigt, mit Rueckgabedatum.
    /// </summary>
    public class AuswahlRuecknahmeImplementation : IAuswahlRuecknahmeService
    {
        /// <summary>
        /// Raises the stock by the returned quantity. A result of 0 rows means no stock row exists
        /// yet for this branch, article group, execution and size reference.
        /// </summary>
        private const string _SqlZugang = @"
UPDATE dbo.abes SET abes_m_bestand = abes_m_bestand + @Menge, abes_editdat = now()
 WHERE abes_mandant = @Mandant AND abes_key_fili = @KeyFili AND abes_key_agru = @KeyAgru AND abes_key_aaus = @KeyAaus AND abes_pos_ref = @PosRef";

        /// <summary>
        /// Creates the missing stock row with the returned quantity as its whole stock.
        /// </summary>
        private const string _SqlZugangNeu = @"
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_editdat)
VALUES (@Mandant, @KeyFili, @KeyAgru, @KeyAaus, @PosRef, @Menge, now())";

        /// <summary>
        /// GREATEST keeps the open quantity at 0 or above. awal_offen is computed from the open
        /// quantity before this update: open 3 and quantity 2 give 1 and open true, while open 3
        /// and quantity 5 give 0 and open false.
        /// </summary>
        private const string _SqlAwal = @"
UPDATE dbo.awal SET awal_menge_offen = GREATEST(awal_menge_offen - @Menge, 0), awal_offen = awal_menge_offen - @Menge > 0,
       awal_rueckgabe_datum = @Datum
 WHERE awal_mandant = @Mandant AND awal_key_fili = @AwalKeyFili AND awal_kasse = @AwalKasse AND awal_key_kast = @AwalKeyKast
   AND awal_bonnr = @AwalBonNr AND awal_bonpos = @AwalBonPos";

        private readonly IDbSessionFactory _SessionFactory;

        public AuswahlRuecknahmeImplementation() : this(new DbSessionFactory())
        {
        }

        public AuswahlRuecknahmeImplementation(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt Buche(List<BuchungAuswahlRuecknahme> buchungen)
        {
            if (buchungen == null) throw new ArgumentNullException(nameof(buchungen));
            return _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                var fehler = new FehlerObjekt();
                foreach (var b in buchungen)
                {
                    var parameter = new Dictionary<string, object>
                    {
                        { "@Mandant", b.Parameter.Mandant }, { "@KeyFili", b.KeyFili }, { "@KeyAgru", b.KeyAgru },
                        { "@KeyAaus", (short)b.KeyAaus }, { "@PosRef", (short)b.PosRef }, { "@Menge", (decimal)b.Menge },
                        { "@Datum", b.VkDatum }, { "@AwalKeyFili", b.AwalKeyFili }, { "@AwalKasse", (short)b.AwalKasse },
                        { "@AwalKeyKast", b.AwalKeyKast }, { "@AwalBonNr", b.AwalBonNr }, { "@AwalBonPos", b.AwalBonPos }
                    };
                    // The selection is checked and reduced before the stock, so a missing position
                    // leaves this booking's stock untouched.
                    if (dbZugriff.FuehreBefehlAus(_SqlAwal, parameter) == 0)
                    {
                        fehler.Add("Die Auswahlposition " + b.AwalBonNr + "/" + b.AwalBonPos + " ist nicht vorhanden.");
                        return fehler;
                    }
                    if (dbZugriff.FuehreBefehlAus(_SqlZugang, parameter) == 0)
                    {
                        dbZugriff.FuehreBefehlAus(_SqlZugangNeu, parameter);
                    }
                }
                return fehler;
            });
        }
    }
}
