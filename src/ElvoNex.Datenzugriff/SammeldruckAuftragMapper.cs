using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Auftragspositionen (bpag je Filiale und Groesse, mit Kopf bkop), die der Filter trifft: bestellte und eingegangene
    /// Menge; die im Wareneingang gebuchte Menge (WpagMenge) ist die Eingangsmenge der Position.
    /// </summary>
    public class SammeldruckAuftragMapper : DatenMapper<SammeldruckArtikel>, ISammeldruckAuftragMapper
    {
        private const string _SqlAuftraege = @"
SELECT bpag_key_agru                AS KeyAgru,
       bpag_key_aaus                AS KeyAaus,
       bpag_key_fili                AS KeyFili,
       bpag_pos_ref                 AS PosRef,
       bpag_menge                   AS BpagMenge,
       COALESCE(bpag_eing_menge, 0) AS BpagEingMenge,
       COALESCE(bpag_eing_menge, 0) AS WpagMenge
  FROM dbo.bpag WITH (NOLOCK)
  JOIN dbo.bkop WITH (NOLOCK)
    ON bkop_mandant = bpag_mandant
   AND bkop_bestnr  = bpag_bestnr
 WHERE bpag_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref";

        public ObservableCollection<SammeldruckArtikel> HoleAlleFuerAuftragsfilter(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlAuftraege);
        }
    }
}
