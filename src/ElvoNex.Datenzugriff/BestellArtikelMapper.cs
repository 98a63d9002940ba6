/*
 * Loads the order positions (bpar) for a set of order numbers, each joined to its fixed assortment
 * (afsk), and optionally narrows them to one branch. HoleAlleFuerParameter fills the query
 * parameters and runs the query. The base reader loop then calls ErzeugeDatenObjektAus once per
 * row. That method builds a BestellArtikel from the aliased columns and hands the same record to a
 * Bpar mapper for the raw position fields.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Positionen (bpar) der Auftraege des Bestellbriefs mit ihrem Festsortiment (afsk); mit keyFili nur die Positionen,
    /// die diese Filiale beliefern (bpag), sonst alle (KeyFili 0).
    /// </summary>
    public class BestellArtikelMapper : DatenMapper<BestellArtikel>, IBestellArtikelMapper
    {
        private const string _SqlArtikel = @"
SELECT bpar.*,
       bpar_bestnr    AS BestellNr,
       bpar_lfd_nr    AS LfdNr,
       bpar_key_agru  AS KeyAgru,
       bpar_key_aaus  AS KeyAaus,
       @KeyFili       AS KeyFili,
       bpar_fs_anzahl AS SortimentsMenge,
       afsk_bez       AS SortimentsBez
  FROM dbo.bpar bpar WITH (NOLOCK)
  LEFT JOIN dbo.afsk WITH (NOLOCK)
    ON afsk_key_agru = bpar_key_agru
   AND afsk_key_aaus = bpar_key_aaus
   AND afsk_eannr    = bpar_fs_eannr
 WHERE bpar_mandant = @Mandant
   AND bpar_bestnr = ANY(@BestNr)
   AND (@KeyFili = 0 OR EXISTS (SELECT 1
                                  FROM dbo.bpag WITH (NOLOCK)
                                 WHERE bpag_mandant  = bpar_mandant
                                   AND bpag_bestnr   = bpar_bestnr
                                   AND bpag_lfd_nr   = bpar_lfd_nr
                                   AND bpag_key_fili = @KeyFili))
 ORDER BY bpar_bestnr, bpar_lfd_nr";

        private readonly DatenMapper<Bpar> _BparMapper = new DatenMapper<Bpar>();

        public ObservableCollection<BestellArtikel> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            // ANY(@BestNr) matches against this array, so an empty order-number list returns no
            // rows.
            parameter["@BestNr"] = bestellParameter.BestellNr.ToArray();
            parameter["@KeyFili"] = keyFili;
            var ergebnis = new ObservableCollection<BestellArtikel>();
            // @Mandant is not added here, so it has to come from the list _ErstelleParameterliste
            // builds after _ServerParameter is set.
            DbZugriff.LiesDaten(_SqlArtikel, parameter, reader => _LiesDatenInListeAus(reader, ergebnis));
            return ergebnis;
        }

        public override BestellArtikel ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var artikel = base.ErzeugeDatenObjektAus(datensatz);
            // Both objects read from one record, so bpar.* and the aliases must stay in the same
            // SELECT.
            artikel.Bpar = _BparMapper.ErzeugeDatenObjektAus(datensatz);
            return artikel;
        }
    }
}
