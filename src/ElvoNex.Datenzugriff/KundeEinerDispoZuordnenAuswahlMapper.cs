/*
 * Reads customer assignments (diku) selected by key, each with article number and name, a size
 * label, and target and current sales price valid on a reference date. The reference date lives in
 * a field that is set to today on construction and on InitialisiereArtikelpreisOptionen. It
 * reaches the SQL as @Preisstichtag through the overridden parameter list.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Kundenzuordnungen (diku) zu Schluesseln mit Artikel, Groesse und dem Verkaufspreis der Groesse am Preisstichtag
    /// (arvk: der juengste Preis ab Stichtag, der Filialpreis vor dem Preis fuer alle Filialen; aktuell = reduziert, sonst Soll). Nur lesend.
    /// </summary>
    public class KundeEinerDispoZuordnenAuswahlMapper : DatenMapper<KundeEinerDispoZuordnenAuswahl>, IKundeEinerDispoZuordnenAuswahlMapper
    {
        private DateTime _Preisstichtag = DateTime.Today;

        /// <summary>Der Datenzugriff und der Stichtag der Preise: heute.</summary>
        public void InitialisiereArtikelpreisOptionen(IDbZugriff dbZugriff)
        {
            InitialisiereMapper(dbZugriff);
            // Resets the date at call time, so an instance that has outlived its creation day gets
            // the current day again.
            _Preisstichtag = DateTime.Today;
        }

        public IList<KundeEinerDispoZuordnenAuswahl> HoleAuswahlenFuer(ServerParameter serverParameter, IList<int> keyDikuListe)
        {
            return HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "diku_key_diku", keyDikuListe));
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            parameter["@Preisstichtag"] = _Preisstichtag;
            return parameter;
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The lateral subquery takes at most one price row. With key_fili descending, the row
            // for a branch key above 0 comes before the all-branch row 0, then the latest arvk_ab
            // not after the date. The current price is the reduced one unless it is 0 or null,
            // then the target price, then 0: a target of 49.95 with reduction 0 gives 49.95.
            _SqlSelectAlle = @"
SELECT diku_key_diku, diku_key_kund, diku_key_fili, diku_key_agru, diku_key_aaus, diku_pos_ref, diku_menge,
       agru_anr, agru_bez, COALESCE(grps_groesse, CAST(diku_pos_ref AS varchar(10))) AS grps_groesse,
       COALESCE(preis.arvk_vk_soll, 0) AS arvk_vk_soll, COALESCE(NULLIF(preis.arvk_vk_redu, 0), preis.arvk_vk_soll, 0) AS arvk_vk_akt
  FROM dbo.diku WITH (NOLOCK)
  LEFT JOIN dbo.agru WITH (NOLOCK) ON agru_mandant = diku_mandant AND agru_key_agru = diku_key_agru
  LEFT JOIN dbo.grps WITH (NOLOCK) ON grps_mandant = diku_mandant AND grps_gg = agru_gg AND grps_pos_ref = diku_pos_ref
  LEFT JOIN LATERAL (SELECT arvk_vk_soll, arvk_vk_redu
                       FROM dbo.arvk
                      WHERE arvk_mandant = diku_mandant AND arvk_key_agru = diku_key_agru AND arvk_key_aaus = diku_key_aaus
                        AND arvk_pos_ref = diku_pos_ref AND arvk_key_fili IN (diku_key_fili, 0) AND arvk_ab <= @Preisstichtag
                      ORDER BY arvk_key_fili DESC, arvk_ab DESC
                      LIMIT 1) preis ON true
 WHERE diku_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY diku_key_fili, diku_key_diku";
        }
    }
}
