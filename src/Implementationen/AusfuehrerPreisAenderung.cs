/*
 * Writes purchase prices for each size into existing dispo rows (bpag). Each size of each
 * AnbPosition gets one UPDATE, keyed by the caller's mandant plus the position's order number,
 * running number, branch key and the size's PosRef. Initialisiere may inject a database access;
 * without it, each call gets a new one from DatenzugriffFabrik. The method opens no transaction of
 * its own. An exception stops the loop, is logged and comes back as a FehlerObjekt, so statements
 * run before the failure are not rolled back here.
 */
using System;
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Schreibt die EK-Preise und den Schluessel der Rabattverteilung der ANB-Positionen je Groesse in die Dispo-Positionen (bpag).</summary>
    public class AusfuehrerPreisAenderung : IAusfuehrerPreisAenderung
    {
        /// <summary>
        /// An UPDATE that matches no row changes nothing, and the code never checks the affected
        /// row count.
        /// </summary>
        private const string _SqlAktualisierePreise = @"
UPDATE dbo.bpag
   SET bpag_ek_brutto = @EkBrutto,
       bpag_ek        = @EkNetto,
       bpag_ek_kosten = @EkKosten,
       bpag_key_prak  = @KeyPrak
 WHERE bpag_mandant  = @Mandant
   AND bpag_bestnr   = @BestNr
   AND bpag_lfd_nr   = @LfdNr
   AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref  = @PosRef";

        /// <summary>
        /// Null until Initialisiere is called; AktualisierePreiseFuer then falls back to a fresh
        /// access from DatenzugriffFabrik.
        /// </summary>
        private IDbZugriff _DbZugriff;

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public FehlerObjekt AktualisierePreiseFuer(ServerParameter parameter, IList<AnbPosition> positionen)
        {
            try
            {
                var dbZugriff = _DbZugriff ?? DatenzugriffFabrik.ErzeugeDbZugriff();
                foreach (var position in positionen)
                {
                    foreach (var groesse in position.Groessen)
                    {
                        // PosRef is sent as short. A null KeyPrak is sent as DBNull.Value, which
                        // writes SQL NULL into bpag_key_prak.
                        dbZugriff.FuehreBefehlAus(_SqlAktualisierePreise, new Dictionary<string, object>
                        {
                            { "@Mandant", parameter.Mandant }, { "@BestNr", position.BestellNr }, { "@LfdNr", position.LfdNr },
                            { "@KeyFili", position.KeyFili }, { "@PosRef", (short)groesse.PosRef },
                            { "@EkBrutto", groesse.EkBrutto }, { "@EkNetto", groesse.EkNetto }, { "@EkKosten", groesse.EkKosten },
                            { "@KeyPrak", (object)groesse.KeyPrak ?? DBNull.Value }
                        });
                    }
                }
                // An empty FehlerObjekt means success. An empty list, or positions without sizes,
                // runs no statement and still returns success.
                return new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
                return new FehlerObjekt("Die Preise der Dispo-Positionen konnten nicht aktualisiert werden.", ex.Message);
            }
        }
    }
}
