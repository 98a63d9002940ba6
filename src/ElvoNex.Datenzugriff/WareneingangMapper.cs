/*
 * Books goods receipts in steps. LegeWareneingangAn creates the header and its single article line
 * and returns the header key, which BucheWareneingangPosition needs. BucheWareneingangPosition
 * adds one size position per branch and raises stock there. BucheEingangAufDispo records the
 * receipt on the order's dispo row and lowers the dispo quantity by the part that was still open.
 * StorniereWareneingangPosition lowers a position and its stock. Header and position keys come
 * from counters through one shared key generator, which is re-initialised with DbZugriff before
 * each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Wareneingang: Kopf wkop (Schluessel aus dem Zaehler "wkop", Lieferant des Artikels), Artikel wpar 1, je Filiale und Groesse
    /// eine wpag (Schluessel aus dem Zaehler "wpag"), abes_m_bestand herauf; die offene Dispo des Auftrags (bpag der Bestellfiliale)
    /// bekommt den Eingang in bpag_eing_menge, abes_m_dispo sinkt um den Teil, der offen war. Storno: wpag-Menge und Bestand herab.
    /// </summary>
    public class WareneingangMapper : DispoBuchungMapper, IWareneingangMapper
    {
        /// <summary>
        /// The supplier comes from the article's agru row, or 0 when that article is not found.
        /// </summary>
        private const string _SqlKopf = @"
INSERT INTO dbo.wkop (wkop_key_wkop, wkop_eingangsdatum, wkop_key_lief, wkop_key_fili, wkop_beig, wkop_lieferscheinnr, wkop_rechnungsnr, wkop_rechnungsdatum)
VALUES (@KeyWkop, @Eingangsdatum,
        COALESCE((SELECT agru_key_lief FROM dbo.agru WHERE agru_mandant = @Mandant AND agru_key_agru = @KeyAgru), 0),
        @KeyFili, @Beig, @LieferscheinNr, @RechnungsNr, @Rechnungsdatum)";

        /// <summary>
        /// The article line always gets key 1, so a header holds one article, and every wpag refers
        /// to it with wpag_key_wpar 1.
        /// </summary>
        private const string _SqlArtikel = @"
INSERT INTO dbo.wpar (wpar_key_wpar, wpar_key_wkop, wpar_key_agru, wpar_key_aaus) VALUES (1, @KeyWkop, @KeyAgru, @KeyAaus)";

        private const string _SqlGroesse = @"
INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_key_fili, wpag_pos_ref, wpag_menge,
                      wpag_key_vert, wpag_key_akez, wpag_ek_brutto, wpag_ek_netto, wpag_vk_akt, wpag_bestnr, wpag_lfd_nr)
VALUES (@Mandant, @KeyWpag, @KeyWkop, 1, @KeyFili, @PosRef, @Menge, @KeyVert, @KeyAkez, @EkBrutto, @EkNetto, @VkAkt, @BestNr, @LfdNr)";

        private const string _SqlBestand = @"
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_editdat)
VALUES (@Mandant, @KeyFili, @KeyAgru, @KeyAaus, @PosRef, @Menge, @Jetzt)
    ON CONFLICT (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref)
    DO UPDATE SET abes_m_bestand = abes.abes_m_bestand + @Menge, abes_editdat = @Jetzt";

        /// <summary>
        /// RETURNING gives the part of this receipt that was still open: LEAST(Menge,
        /// GREATEST(bpag_menge - previous receipts, 0)). Example: ordered 10, 7 received before, 5
        /// now gives new eing 12, then 10 - 12 + 5 = 3 and LEAST(5, 3) = 3. When no row matches, no
        /// value is returned.
        /// </summary>
        private const string _SqlEingangAufDispo = @"
UPDATE dbo.bpag SET bpag_eing_menge = COALESCE(bpag_eing_menge, 0) + @Menge
 WHERE bpag_mandant = @Mandant AND bpag_bestnr = @Bestnr AND bpag_lfd_nr = @LfdNr AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref = @PosRef AND bpag_key_agru = @KeyAgru AND bpag_key_aaus = @KeyAaus
RETURNING LEAST(@Menge, GREATEST(bpag_menge - bpag_eing_menge + @Menge, 0))";

        /// <summary>
        /// The quantity condition rejects a storno larger than the remaining position quantity, so
        /// this statement never takes wpag_menge below 0.
        /// </summary>
        private const string _SqlStorno = @"
UPDATE dbo.wpag SET wpag_menge = wpag_menge - @Menge
 WHERE wpag_mandant = @Mandant AND wpag_key_wpag = @KeyWpag AND wpag_key_fili = @KeyFili AND wpag_pos_ref = @PosRef
   AND wpag_menge >= @Menge";

        /// <summary>
        /// Created without a connection. Each method that needs a key calls Initialisiere with the
        /// current DbZugriff first.
        /// </summary>
        private readonly ISchluesselGeneratorBasis _SchluesselGenerator = new SchluesselGeneratorBasis((IDbZugriff)null);

        public int LegeWareneingangAn(ServerParameter serverParameter, IBuchungWareneingang buchung)
        {
            _SchluesselGenerator.Initialisiere(DbZugriff);
            var keyWkop = _SchluesselGenerator.HoleSchluesselFuer(serverParameter, "wkop");
            // The header's branch is the first position's branch, so Positionen must not be empty
            // (First throws). Null optional texts and a null invoice date become DBNull.
            var parameter = new Dictionary<string, object>
            {
                { "@KeyWkop", keyWkop }, { "@Eingangsdatum", buchung.EingangsDatum }, { "@Mandant", serverParameter.Mandant },
                { "@KeyAgru", buchung.KeyAgru }, { "@KeyAaus", (short)buchung.KeyAaus }, { "@KeyFili", buchung.Positionen.First().KeyFili },
                { "@Beig", (object)buchung.Beig ?? DBNull.Value }, { "@LieferscheinNr", (object)buchung.LieferscheinNr ?? DBNull.Value },
                { "@RechnungsNr", (object)buchung.RechnungsNr ?? DBNull.Value }, { "@Rechnungsdatum", (object)buchung.Rechnungsdatum ?? DBNull.Value }
            };
            DbZugriff.FuehreBefehlAus(_SqlKopf, parameter);
            DbZugriff.FuehreBefehlAus(_SqlArtikel, parameter);
            return keyWkop;
        }

        public void BucheWareneingangPosition(ServerParameter serverParameter, IBuchungWareneingang buchung, int keyWkop, IBuchungWareneingangPosition position)
        {
            _SchluesselGenerator.Initialisiere(DbZugriff);
            // The new key is written back to the position so the caller has it afterwards.
            position.KeyWpag = _SchluesselGenerator.HoleSchluesselFuer(serverParameter, "wpag");
            // KeyAkez 0 and BestNr 0 are stored as NULL. LfdNr is only sent when there is an order
            // number.
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyWpag", position.KeyWpag }, { "@KeyWkop", keyWkop },
                { "@KeyFili", position.KeyFili }, { "@PosRef", (short)position.PosRef }, { "@Menge", position.Menge },
                { "@KeyVert", (object)position.KeyVert ?? DBNull.Value }, { "@KeyAkez", position.KeyAkez == 0 ? DBNull.Value : (object)position.KeyAkez },
                { "@EkBrutto", position.EkBrutto }, { "@EkNetto", position.EkNetto }, { "@VkAkt", position.VkAkt },
                { "@KeyAgru", buchung.KeyAgru }, { "@KeyAaus", (short)buchung.KeyAaus }, { "@Jetzt", DatumsBereitsteller.Jetzt() },
                { "@BestNr", position.BestNr == 0 ? DBNull.Value : (object)position.BestNr }, { "@LfdNr", position.BestNr == 0 ? DBNull.Value : (object)(short)position.LfdNr }
            };
            DbZugriff.FuehreBefehlAus(_SqlGroesse, parameter);
            // Stock is raised by the position quantity at the position's branch, with the same
            // parameters as the position insert.
            DbZugriff.FuehreBefehlAus(_SqlBestand, parameter);
        }

        /// <summary>Traegt den Eingang in die offene Dispo ein und gibt zurueck, um wie viel die Dispo sinkt (-1: keine Dispo).</summary>
        public int BucheEingangAufDispo(ServerParameter serverParameter, IBuchungWareneingang buchung, IBuchungWareneingangPosition position)
        {
            // Matches the dispo at the order branch KeyFiliBst, not at the receiving branch.
            // KeyFiliBst.Value requires that branch to be set.
            var offen = DbZugriff.HoleSkalar(_SqlEingangAufDispo, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Bestnr", position.BestNr }, { "@LfdNr", (short)position.LfdNr },
                { "@KeyFili", position.KeyFiliBst.Value }, { "@PosRef", (short)position.PosRef }, { "@KeyAgru", buchung.KeyAgru },
                { "@KeyAaus", (short)buchung.KeyAaus }, { "@Menge", position.Menge }
            });
            // No updated dispo row gives null or DBNull. -1 then reports that there is no dispo,
            // and the dispo quantity is not changed.
            if (offen == null || offen == DBNull.Value)
            {
                return -1;
            }
            var menge = Convert.ToInt32(offen);
            // The dispo quantity sinks only by the open part; in the example above by 3, not 5.
            AendereDispoMenge(serverParameter, position.KeyFiliBst.Value, buchung.KeyAgru, buchung.KeyAaus, position.PosRef, -menge);
            return menge;
        }

        public int StorniereWareneingangPosition(ServerParameter serverParameter, BuchungWareneingangStorno buchung, IBuchungsPosition position)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyWpag", position.Key }, { "@KeyFili", buchung.KeyFili },
                { "@PosRef", (short)position.PosRef }, { "@Menge", position.Menge }, { "@KeyAgru", buchung.KeyAgru },
                { "@KeyAaus", (short)buchung.KeyAaus }, { "@Jetzt", DatumsBereitsteller.Jetzt() }
            };
            // Stock is only lowered when the position update hit a row, so a rejected storno
            // changes nothing.
            var geaendert = DbZugriff.FuehreBefehlAus(_SqlStorno, parameter);
            if (geaendert > 0)
            {
                // Negating the quantity makes the stock upsert subtract it.
                parameter["@Menge"] = -position.Menge;
                DbZugriff.FuehreBefehlAus(_SqlBestand, parameter);
            }
            // Returns the number of updated positions; 0 means nothing was cancelled.
            return geaendert;
        }
    }
}
