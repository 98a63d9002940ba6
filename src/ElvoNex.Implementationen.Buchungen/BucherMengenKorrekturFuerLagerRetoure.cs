/*
 * Corrects quantities of warehouse returns in a single transaction from the session factory.
 * Positions are processed in order. Each one reads its return row together with the current stock,
 * checks it, and then writes the new return quantity and the stock difference. The first position
 * with an error stops the loop, and a FehlerObjekt with errors turns into a failed Ergebnis.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Korrigiert die Menge von Lagerretouren in einer Transaktion: die Retourenposition (rvwp) bekommt die neue Menge, der Bestand
    /// (abes) der Filiale, aus der die Retoure ging, den Unterschied. Reicht der Bestand fuer eine hoehere Menge nicht, endet die
    /// Buchung mit dem Fehlercode "4" und nichts ist gebucht.
    /// </summary>
    public class BucherMengenKorrekturFuerLagerRetoure : IBucherMengenKorrekturFuerLagerRetoure
    {
        /// <summary>
        /// Callers receive this code as the error text instead of a sentence.
        /// </summary>
        public const string FehlercodeBestandReichtNicht = "4";

        /// <summary>
        /// The stock is taken from rvwp_key_fili_bestand when set, otherwise from rvwp_key_fili.
        /// bestand is null when no stock row exists.
        /// </summary>
        private const string _SqlRetoure = @"
SELECT rvwp_menge, rvwp_key_agru, rvwp_key_aaus, rvwp_pos_ref, COALESCE(rvwp_key_fili_bestand, rvwp_key_fili) AS key_fili,
       (SELECT abes_m_bestand FROM dbo.abes WHERE abes_mandant = rvwp_mandant AND abes_key_fili = COALESCE(rvwp_key_fili_bestand, rvwp_key_fili)
           AND abes_key_agru = rvwp_key_agru AND abes_key_aaus = rvwp_key_aaus AND abes_pos_ref = rvwp_pos_ref) AS bestand
  FROM dbo.rvwp
 WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp";

        private const string _SqlRetoureSetzen = @"
UPDATE dbo.rvwp SET rvwp_menge = @Menge, rvwp_editdat = now() WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp";

        /// <summary>
        /// A positive difference lowers the stock; a negative one raises it.
        /// </summary>
        private const string _SqlBestandSetzen = @"
UPDATE dbo.abes SET abes_m_bestand = abes_m_bestand - @Unterschied, abes_editdat = now()
 WHERE abes_mandant = @Mandant AND abes_key_fili = @KeyFili AND abes_key_agru = @KeyAgru AND abes_key_aaus = @KeyAaus AND abes_pos_ref = @PosRef";

        private readonly IDbSessionFactory _SessionFactory;

        public BucherMengenKorrekturFuerLagerRetoure() : this(new DbSessionFactory())
        {
        }

        public BucherMengenKorrekturFuerLagerRetoure(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public Ergebnis Buche(ServerParameter serverParameter, IBuchungMengenKorrekturFuerLagerRetoure buchung)
        {
            // A null result from the transaction also counts as success.
            var fehler = _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff => _Buche(dbZugriff, serverParameter, buchung));
            return fehler != null && fehler.HatFehler() ? Ergebnis.Fehlschlag(fehler) : Ergebnis.Erfolg();
        }

        private FehlerObjekt _Buche(IDbZugriff dbZugriff, ServerParameter serverParameter, IBuchungMengenKorrekturFuerLagerRetoure buchung)
        {
            foreach (var position in buchung.Positionen)
            {
                var fehler = _Buche(dbZugriff, serverParameter, position);
                if (fehler.HatFehler())
                {
                    return fehler;
                }
            }
            return new FehlerObjekt();
        }

        private FehlerObjekt _Buche(IDbZugriff dbZugriff, ServerParameter serverParameter, BuchungMengenKorrekturFuerLagerRetourePosition position)
        {
            var parameter = new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyRvwp", position.KeyRvwp } };
            Dictionary<string, object> bestandParameter = null;
            decimal? bestand = null;
            // Only the first row is read; if there is none, bestandParameter stays null and
            // signals a missing return position.
            dbZugriff.LiesDaten(_SqlRetoure, parameter, reader =>
            {
                if (!reader.Read())
                {
                    return;
                }
                bestandParameter = new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant }, { "@Unterschied", position.Menge - Convert.ToDecimal(reader["rvwp_menge"]) },
                    { "@KeyFili", reader["key_fili"] }, { "@KeyAgru", reader["rvwp_key_agru"] }, { "@KeyAaus", reader["rvwp_key_aaus"] },
                    { "@PosRef", reader["rvwp_pos_ref"] }
                };
                // Column 5 is bestand, the sixth field of the select.
                bestand = reader.IsDBNull(5) ? (decimal?)null : Convert.ToDecimal(reader["bestand"]);
            });
            if (bestandParameter == null)
            {
                return new FehlerObjekt("Retourenposition " + position.KeyRvwp + " nicht gefunden.");
            }
            var unterschied = (decimal)bestandParameter["@Unterschied"];
            // A negative quantity is always refused. A higher quantity needs at least the
            // difference in stock, where a missing stock row counts as 0. A lower or equal
            // quantity needs no stock check.
            if (position.Menge < 0 || (unterschied > 0 && (bestand ?? 0) < unterschied))
            {
                return new FehlerObjekt(FehlercodeBestandReichtNicht);
            }
            // The return row is written before the stock, and both only after the check has
            // passed.
            parameter.Add("@Menge", position.Menge);
            dbZugriff.FuehreBefehlAus(_SqlRetoureSetzen, parameter);
            dbZugriff.FuehreBefehlAus(_SqlBestandSetzen, bestandParameter);
            return new FehlerObjekt();
        }
    }
}
