/*
 * Reads remaining quantities of open purchase orders for one mandant, either for one article
 * variant or for one supplier, through the base class's filter query. The only SQL text is
 * installed as the generic select. The filter conditions of both methods are appended with AND at
 * its PlatzhalterWhere.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    /// <summary>
    /// Offene Dispos: Positionen offener Auftraege (bkop_statuswe = 0) mit Restmenge, mit Festsortiment (bafs), Auftragsartikel (bpar),
    /// Filiale, Lieferant und Groessenbezeichnung (grps ueber agru_gg). Nur lesend; es gibt keine Tabelle offenedispos.
    /// </summary>
    public class OffeneDisposMapper : DatenMapper<OffeneDispos>, IOffeneDisposMapper
    {
        /// <summary>
        /// A position is open while its order head has status 0 and ordered minus received is above
        /// 0, with a null receipt counting as 0. Ordered 10 and received 4 stays in with 6 left;
        /// received 10 drops out. The size label falls back to the position number as text when no
        /// grps row matches. Rows come sorted by order, line, branch and position.
        /// </summary>
        private const string _SqlOffeneDispos = @"
SELECT bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_pos_ref, bpag_key_fili, bpag_key_agru, bpag_key_aaus,
       bpag_menge, COALESCE(bpag_eing_menge, 0) AS bpag_eing_menge, bpag_ek, bpag_ek_brutto, bpag_vk_soll_brutto,
       bafs_fs_name, bafs_fs_nr, bafs_menge,
       bpar_fs_eannr, bpar_fs_anzahl, bpar_liefzeit,
       bkop_key_lief, bkop_auftragsnr, fili_kurz, fili_fili, lief_kurz,
       COALESCE(grps_groesse, CAST(bpag_pos_ref AS varchar(10))) AS grps_groesse
  FROM dbo.bpag WITH (NOLOCK)
  JOIN dbo.bkop WITH (NOLOCK) ON bkop_mandant = bpag_mandant AND bkop_bestnr = bpag_bestnr
  JOIN dbo.bpar WITH (NOLOCK) ON bpar_mandant = bpag_mandant AND bpar_bestnr = bpag_bestnr AND bpar_lfd_nr = bpag_lfd_nr
  JOIN dbo.fili WITH (NOLOCK) ON fili_mandant = bpag_mandant AND fili_key_fili = bpag_key_fili
  LEFT JOIN dbo.lief WITH (NOLOCK) ON lief_mandant = bkop_mandant AND lief_key_lief = bkop_key_lief
  LEFT JOIN dbo.bafs WITH (NOLOCK) ON bafs_mandant = bpag_mandant AND bafs_bestnr = bpag_bestnr AND bafs_lfd_nr = bpag_lfd_nr
                                  AND bafs_pos_ref = bpag_pos_ref
  LEFT JOIN dbo.agru WITH (NOLOCK) ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
  LEFT JOIN dbo.grps WITH (NOLOCK) ON grps_mandant = bpag_mandant AND grps_gg = agru_gg AND grps_pos_ref = bpag_pos_ref
 WHERE bpag_mandant = @Mandant
   AND bkop_statuswe = 0
   AND bpag_menge - COALESCE(bpag_eing_menge, 0) > 0 " + PlatzhalterWhere + @"
 ORDER BY bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref";

        public OffeneDisposMapper()
        {
        }

        public OffeneDisposMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public ObservableCollection<OffeneDispos> HoleOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bpag_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bpag_key_aaus", (short)keyAaus)
            });
        }

        public ObservableCollection<OffeneDispos> HoleOffeneDisposVonLieferant(ServerParameter serverParameter, int keyLief)
        {
            return HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "bkop_key_lief", keyLief));
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Every base-class read, HoleAlle included, uses this text, so it too returns only
            // open remainders.
            _SqlSelectAlle = _SqlOffeneDispos;
        }
    }
}
