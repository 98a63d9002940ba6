/*
 * Loads the per-size, per-branch quantities and prices (bpag) of the order positions, together
 * with the position, branch and size row. HoleAlleFuerParameter passes the order numbers, an
 * optional branch and the grouping mode. ErzeugeDatenObjektAus then splits each row into four
 * sub-objects built from one record. The grouping mode decides which branch key each row reports.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Groessen (bpag mit grps) der Positionen des Bestellbriefs je Filiale; mit keyFili nur die dieser Filiale.
    /// KeyFili ist die Filiale der Groesse bei der Gruppierung nach Position, sonst die angefragte (0: alle Filialen zusammen).
    /// </summary>
    public class BestellSortimenteMapper : DatenMapper<BestellSortimente>, IBestellSortimenteMapper
    {
        /// <summary>
        /// The inner joins drop bpag rows that have no bpar or fili row. The grps lookup goes
        /// through agru_gg, so a missing agru or grps row leaves the size columns null.
        /// grps_pos_ref is taken from bpag, so it is filled even then.
        /// </summary>
        private const string _SqlSortimente = @"
SELECT bpag.*, bpar.*, fili.*,
       bpag_pos_ref   AS grps_pos_ref,
       grps_gg, grps_groesse, grps_druck,
       bpag_bestnr    AS BestellNr,
       bpag_lfd_nr    AS Position,
       bpag_key_agru  AS KeyAgru,
       bpag_key_aaus  AS KeyAaus,
       CASE WHEN @Gruppierung = 1 THEN bpag_key_fili ELSE @KeyFili END AS KeyFili,
       bpag_menge     AS Menge,
       bpag_ek        AS EkNetto,
       bpag_ek_brutto AS EkBrutto
  FROM dbo.bpag bpag WITH (NOLOCK)
  JOIN dbo.bpar bpar WITH (NOLOCK)
    ON bpar_mandant = bpag_mandant
   AND bpar_bestnr  = bpag_bestnr
   AND bpar_lfd_nr  = bpag_lfd_nr
  JOIN dbo.fili fili WITH (NOLOCK)
    ON fili_mandant  = bpag_mandant
   AND fili_key_fili = bpag_key_fili
  LEFT JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = bpag_mandant
   AND agru_key_agru = bpag_key_agru
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = bpag_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = bpag_pos_ref
 WHERE bpag_mandant = @Mandant
   AND bpag_bestnr = ANY(@BestNr)
   AND (@KeyFili = 0 OR bpag_key_fili = @KeyFili)
 ORDER BY bpag_bestnr, bpag_lfd_nr, fili_fili, bpag_pos_ref";

        private readonly DatenMapper<Bpag> _BpagMapper = new DatenMapper<Bpag>();
        private readonly DatenMapper<Bpar> _BparMapper = new DatenMapper<Bpar>();
        private readonly DatenMapper<Grps> _GrpsMapper = new DatenMapper<Grps>();
        private readonly DatenMapper<Fili> _FiliMapper = new DatenMapper<Fili>();

        public ObservableCollection<BestellSortimente> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@BestNr"] = bestellParameter.BestellNr.ToArray();
            // Example: keyFili 0 reads all branches. If Gruppierung is not 1, every row then
            // reports KeyFili 0. If it is 1, each row reports its own bpag_key_fili.
            parameter["@KeyFili"] = keyFili;
            // The enum is cast to int because the SQL compares @Gruppierung with 1.
            parameter["@Gruppierung"] = (int)bestellParameter.Gruppierung;
            var ergebnis = new ObservableCollection<BestellSortimente>();
            DbZugriff.LiesDaten(_SqlSortimente, parameter, reader => _LiesDatenInListeAus(reader, ergebnis));
            return ergebnis;
        }

        public override BestellSortimente ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            // The base mapper fills the aliased columns such as Menge and EkNetto. The sub-mappers
            // below read their table columns from the same record.
            var sortiment = base.ErzeugeDatenObjektAus(datensatz);
            sortiment.Bpag = _BpagMapper.ErzeugeDatenObjektAus(datensatz);
            sortiment.Bpar = _BparMapper.ErzeugeDatenObjektAus(datensatz);
            sortiment.Grps = _GrpsMapper.ErzeugeDatenObjektAus(datensatz);
            sortiment.Fili = _FiliMapper.ErzeugeDatenObjektAus(datensatz);
            return sortiment;
        }
    }
}
