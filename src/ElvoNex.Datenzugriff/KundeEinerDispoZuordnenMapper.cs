/*
 * Lists, for one article and variant, the positions of orders with receipt status 0, together with
 * the quantity that is neither received nor assigned to a customer. Only positions where that
 * quantity is above 0 are kept. The article and variant become equality filters on bpag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die offenen Dispos eines Artikels (offene Auftraege, Restmenge bpag_menge - bpag_eing_menge) mit der Menge, die noch keinem
    /// Kunden zugeordnet ist (abzueglich der diku-Mengen derselben Position, Filiale und Groesse); nur solche mit freier Menge. Nur lesend.
    /// </summary>
    public class KundeEinerDispoZuordnenMapper : DatenMapper<KundeEinerDispoZuordnenPosition>, IKundeEinerDispoZuordnenMapper
    {
        /// <summary>
        /// Article and variant are added as AND equality filters; the variant is widened from byte
        /// to short before it is passed.
        /// </summary>
        public ObservableCollection<KundeEinerDispoZuordnenPosition> HoleOffeneDisposOhneKundenzuordnung(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bpag_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bpag_key_aaus", (short)keyAaus)
            });
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Free quantity is ordered minus received minus assigned, with nulls counted as 0: 10
            // ordered, 3 received and 4 assigned give 3. diku is summed per order, line, branch
            // and size before the join, so several assignments reduce the quantity once instead of
            // multiplying rows. The expression is repeated in WHERE because the alias cannot be
            // used there.
            _SqlSelectAlle = @"
SELECT bpag_bestnr AS BestNr, bkop_auftragsnr AS Auftragsnummer, bpag_lfd_nr AS LfdNr, bpag_key_fili AS KeyFili, fili_fili AS FiliFili,
       bpag_pos_ref AS PosRef, COALESCE(grps_groesse, CAST(bpag_pos_ref AS varchar(10))) AS Groesse,
       bpag_key_agru AS KeyAgru, bpag_key_aaus AS KeyAaus, bkop_key_lief AS KeyLief,
       CAST(bpag_menge - COALESCE(bpag_eing_menge, 0) - COALESCE(zuordnung.menge, 0) AS integer) AS Menge
  FROM dbo.bpag WITH (NOLOCK)
  JOIN dbo.bkop WITH (NOLOCK) ON bkop_mandant = bpag_mandant AND bkop_bestnr = bpag_bestnr
  JOIN dbo.fili WITH (NOLOCK) ON fili_mandant = bpag_mandant AND fili_key_fili = bpag_key_fili
  LEFT JOIN dbo.agru WITH (NOLOCK) ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
  LEFT JOIN dbo.grps WITH (NOLOCK) ON grps_mandant = bpag_mandant AND grps_gg = agru_gg AND grps_pos_ref = bpag_pos_ref
  LEFT JOIN (SELECT diku_bestnr, diku_lfdnr, diku_key_fili, diku_pos_ref, SUM(diku_menge) AS menge
               FROM dbo.diku WITH (NOLOCK)
              WHERE diku_mandant = @Mandant
              GROUP BY diku_bestnr, diku_lfdnr, diku_key_fili, diku_pos_ref) zuordnung
         ON zuordnung.diku_bestnr = bpag_bestnr AND zuordnung.diku_lfdnr = bpag_lfd_nr
        AND zuordnung.diku_key_fili = bpag_key_fili AND zuordnung.diku_pos_ref = bpag_pos_ref
 WHERE bpag_mandant = @Mandant
   AND bkop_statuswe = 0
   AND bpag_menge - COALESCE(bpag_eing_menge, 0) - COALESCE(zuordnung.menge, 0) > 0 " + PlatzhalterWhere + @"
 ORDER BY bkop_auftragsnr, bpag_key_fili, bpag_pos_ref";
        }
    }
}
