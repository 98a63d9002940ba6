/*
 * Finds or creates an open customer order, stored as a bon without till for one branch, customer
 * and bon type, and appends positions to it from customer-assignment selections.
 * HoleOffenenKundenauftrag looks for the newest open one, and ErzeugeKundenauftrag inserts one
 * with the next number. The bon number from either is what SchreibePositionen expects. The
 * database access is created on first use unless InitialisiereMapper has set one before.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Kundenauftraege als Bons (kabt mit kabt_bonart und kabt_key_kund, offen: kabt_status 0) ohne Kasse (kabt_kasse 0,
    /// kabt_key_kast 0) und ihre Positionen (kabp). Bon- und Positionsnummern laufen je Filiale bzw. Bon fort.
    /// </summary>
    public class KundenauftragMapper : IKundenauftragMapper
    {
        private const string _SqlOffenerKundenauftrag = @"
SELECT kabt_bonnr
  FROM dbo.kabt WITH (NOLOCK)
 WHERE kabt_mandant = @Mandant AND kabt_key_fili = @KeyFili AND kabt_kasse = 0 AND kabt_key_kast = 0
   AND kabt_bonart = @Bonart AND kabt_key_kund = @KeyKund AND kabt_status = 0
 ORDER BY kabt_bonnr DESC
 LIMIT 1";

        /// <summary>
        /// The new number is the branch's highest till-0 bon number plus one, counted over all
        /// customers, types and statuses, so the first bon gets 1. RETURNING hands the number back
        /// as the scalar.
        /// </summary>
        private const string _SqlNeuerKundenauftrag = @"
INSERT INTO dbo.kabt (kabt_mandant, kabt_key_fili, kabt_kasse, kabt_key_kast, kabt_bonnr, kabt_bonart, kabt_key_kund, kabt_status)
SELECT @Mandant, @KeyFili, 0, 0, COALESCE(MAX(kabt_bonnr), 0) + 1, @Bonart, @KeyKund, 0
  FROM dbo.kabt
 WHERE kabt_mandant = @Mandant AND kabt_key_fili = @KeyFili AND kabt_kasse = 0 AND kabt_key_kast = 0
RETURNING kabt_bonnr";

        /// <summary>
        /// Each insert numbers its position as the bon's highest position plus one. It stores the
        /// line total as current price times quantity: 2 at 39.95 gives 79.90.
        /// </summary>
        private const string _SqlPosition = @"
INSERT INTO dbo.kabp (kabp_mandant, kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr, kabp_bonpos, kabp_posart, kabp_editdat, kabp_editor,
                      kabp_key_agru, kabp_key_aaus, kabp_pos_ref, kabp_anr, kabp_bezeichnung, kabp_groesse, kabp_memo1, kabp_menge,
                      kabp_vk_akt, kabp_vk_soll, kabp_gesamt)
SELECT @Mandant, @KeyFili, 0, 0, @Bonnr, COALESCE(MAX(kabp_bonpos), 0) + 1, @Posart, @Jetzt, @Editor,
       @KeyAgru, @KeyAaus, @PosRef, @Anr, @Bezeichnung, @Groesse, @Bemerkung, @Menge, @VkAkt, @VkSoll, @VkAkt * @Menge
  FROM dbo.kabp
 WHERE kabp_key_fili = @KeyFili AND kabp_kasse = 0 AND kabp_key_kast = 0 AND kabp_bonnr = @Bonnr";

        private IDbZugriff _DbZugriff;

        private IDbZugriff DbZugriff
        {
            get { return _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff()); }
        }

        public void InitialisiereMapper(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public int? HoleOffenenKundenauftrag(ServerParameter serverParameter, int keyFili, int keyKund, short bonart)
        {
            var bonnr = DbZugriff.HoleSkalar(_SqlOffenerKundenauftrag, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyFili", keyFili }, { "@KeyKund", keyKund }, { "@Bonart", bonart }
            });
            // Returns null both when no row matches and when the value is DBNull.
            return bonnr == null || bonnr is DBNull ? (int?)null : Convert.ToInt32(bonnr);
        }

        public int ErzeugeKundenauftrag(ServerParameter serverParameter, int keyFili, int keyKund, short bonart)
        {
            return Convert.ToInt32(DbZugriff.HoleSkalar(_SqlNeuerKundenauftrag, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyFili", keyFili }, { "@KeyKund", keyKund }, { "@Bonart", bonart }
            }));
        }

        public void SchreibePositionen(ServerParameter serverParameter, int keyFili, int bonnr, IList<KundeEinerDispoZuordnenAuswahl> auswahlen, string bemerkung, short posart)
        {
            // Positions are inserted one statement at a time in list order, so each insert sees
            // the previous ones and a new bon gets positions 1, 2, 3. The timestamp is taken per
            // position, and missing text fields are sent as DBNull.
            foreach (var auswahl in auswahlen)
            {
                DbZugriff.FuehreBefehlAus(_SqlPosition, new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant }, { "@KeyFili", keyFili }, { "@Bonnr", bonnr }, { "@Posart", posart }, { "@Jetzt", DateTime.Now }, { "@Editor", serverParameter.Editor },
                    { "@KeyAgru", auswahl.diku_key_agru }, { "@KeyAaus", (short)auswahl.diku_key_aaus }, { "@PosRef", (short)auswahl.diku_pos_ref },
                    { "@Anr", (object)auswahl.agru_anr ?? DBNull.Value }, { "@Bezeichnung", (object)auswahl.agru_bez ?? DBNull.Value },
                    { "@Groesse", (object)auswahl.grps_groesse ?? DBNull.Value }, { "@Bemerkung", (object)bemerkung ?? DBNull.Value },
                    { "@Menge", auswahl.diku_menge }, { "@VkAkt", auswahl.arvk_vk_akt }, { "@VkSoll", auswahl.arvk_vk_soll }
                });
            }
        }
    }
}
