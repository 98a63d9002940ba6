/*
 * Writes new prices into the open order positions (bpag) of one ordered article and counts the
 * rows changed. Execute runs one UPDATE per position on the access from InitialisiereAusfuehrer if
 * one was set, or else on a newly created one. Any exception is logged and returned as a booking
 * error, and the positions handled before the failure remain counted in the result.
 */
using System;
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Je Position: die offene bpag-Zeile (bestnr, lfd_nr, Filiale, Groesse des Artikels) bekommt EK netto/brutto/Kosten/Lieferanten-EK,
    /// Kurs, Waehrung, VK soll und, wenn gesetzt, den Rabattschluessel. Im Datenzugriff von InitialisiereAusfuehrer, sonst in einem eigenen.
    /// </summary>
    public class AusfuehrerDispoAenderung : IAusfuehrerDispoAenderung
    {
        /// <summary>
        /// COALESCE keeps the stored currency and discount key when the parameter is NULL. The last
        /// condition limits the update to rows with quantity still open: menge 10 with eing_menge
        /// 10 is left alone, while an eing_menge of NULL counts as 0.
        /// </summary>
        private const string _SqlPreiseAendern = @"
UPDATE dbo.bpag
   SET bpag_ek = @EkNetto, bpag_ek_brutto = @EkBrutto, bpag_ek_kosten = @EkKosten, bpag_ek_lief = @EkLief, bpag_kurs = @Kurs,
       bpag_waer = COALESCE(@Waer, bpag_waer), bpag_vk_soll_brutto = @VkSollBrutto, bpag_key_prak = COALESCE(@KeyPrak, bpag_key_prak)
 WHERE bpag_mandant = @Mandant AND bpag_bestnr = @BestNr AND bpag_lfd_nr = @LfdNr AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref = @PosRef AND bpag_key_agru = @KeyAgru AND bpag_key_aaus = @KeyAaus
   AND bpag_menge - COALESCE(bpag_eing_menge, 0) > 0";

        private IDbZugriff _DbZugriff;

        public void InitialisiereAusfuehrer(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public DispoAenderungErgebnis Execute(ServerParameter serverParameter, BuchungsparameterDispoAenderung buchungsparameter)
        {
            var ergebnis = new DispoAenderungErgebnis();
            try
            {
                // A newly created access is not stored in the field, so every call made without
                // initialisation creates its own.
                var dbZugriff = _DbZugriff ?? DatenzugriffFabrik.ErzeugeDbZugriff();
                // A null position list is treated as empty, which gives zero changed positions.
                foreach (var position in buchungsparameter.Positionen ?? new List<BuchungsparameterDispoAenderungPosition>())
                {
                    // The results of the UPDATE statements are summed, so a position whose row is
                    // already fully received adds nothing.
                    ergebnis.AnzahlGeaenderterPositionen += dbZugriff.FuehreBefehlAus(_SqlPreiseAendern, new Dictionary<string, object>
                    {
                        { "@Mandant", serverParameter.Mandant }, { "@BestNr", buchungsparameter.BestNr }, { "@LfdNr", (short)buchungsparameter.LfdNr },
                        { "@KeyFili", position.KeyFili }, { "@PosRef", (short)position.PosRef }, { "@KeyAgru", buchungsparameter.KeyAgru },
                        { "@KeyAaus", (short)buchungsparameter.KeyAaus }, { "@EkNetto", position.EkNetto }, { "@EkBrutto", position.EkBrutto },
                        { "@EkKosten", position.EkKosten }, { "@EkLief", position.EkLief }, { "@Kurs", position.Kurs },
                        { "@Waer", (object)buchungsparameter.Waehrung ?? DBNull.Value }, { "@VkSollBrutto", position.VkSollBrutto },
                        { "@KeyPrak", (object)position.KeyPrak ?? DBNull.Value }
                    });
                }
            }
            catch (Exception ex)
            {
                // The log entry gets the user id, or an empty string when there is no server
                // parameter.
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                ergebnis.Buchungsfehler.Add(ex.Message);
            }
            return ergebnis;
        }
    }
}
