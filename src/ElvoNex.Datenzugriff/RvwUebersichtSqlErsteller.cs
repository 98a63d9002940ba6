/*
 * Builds the overview select from a template. <<Spalten>> receives the extra columns named by the
 * list settings, and <<Joins>> receives the joins from FilterJoinsRvwp. PlatzhalterWhere is left
 * in place for the filter. Each Ferg's list reference is looked up first in the
 * RetListenDefinitionen, then in the article list definitions.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Das SELECT der Retourenuebersicht: rvwp mit Artikel, Ausfuehrung und Lieferant; dazu die Spalten der Listeneinstellung
    /// (ferg), die nicht aus rvwp kommen, nach den RetListenDefinitionen oder den Artikellisten-Definitionen, auf Wunsch der Bildname.
    /// </summary>
    public class RvwUebersichtSqlErsteller
    {
        /// <summary>
        /// ErstelleSql leaves this marker in the returned SQL, so filter conditions can be inserted
        /// later.
        /// </summary>
        public const string PlatzhalterWhere = "<<PlatzhalterWhere>>";

        private const string _Sql = @"
SELECT rvwp.*<<Spalten>>
  FROM dbo.rvwp
  JOIN dbo.agru ON agru_mandant = rvwp_mandant AND agru_key_agru = rvwp_key_agru
  JOIN dbo.aaus ON aaus_mandant = rvwp_mandant AND aaus_key_agru = rvwp_key_agru AND aaus_key_aaus = rvwp_key_aaus
  LEFT JOIN dbo.lief ON lief_mandant = rvwp_mandant AND lief_key_lief = rvwp_key_lief
  LEFT JOIN dbo.trmk ON trmk_mandant = agru_mandant AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.sais ON sais_mandant = agru_mandant AND sais_key_saison = agru_key_saison<<Joins>>
 WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY rvwp_anlagedatum DESC, rvwp_key_rvwp";

        private readonly RetListenDefinitionen _ListenDefinitionen;
        private readonly FilterJoinsRvwp _FilterJoins;
        private readonly bool _IstDieDbVerschluesselt;

        public RvwUebersichtSqlErsteller(RetListenDefinitionen listenDefinitionen, FilterJoinsRvwp filterJoins, bool istDieDbVerschluesselt)
        {
            _ListenDefinitionen = listenDefinitionen;
            _FilterJoins = filterJoins;
            _IstDieDbVerschluesselt = istDieDbVerschluesselt;
        }

        public string ErstelleSql(IEnumerable<Ferg> fergListe, Dictionary<int, ListenDefinition> artikellistenDefinitionen, bool mitBild)
        {
            // Definitions that are missing or have no field name are skipped. Fields starting with
            // rvwp_ are already selected by rvwp.*, and fields starting with B: are dropped as
            // well.
            var felder = fergListe.Select(x => _ErmittleDefinition(x.ferg_listenreferenz, artikellistenDefinitionen))
                                  .Where(x => x != null && !string.IsNullOrEmpty(x.Feldname))
                                  .Select(x => x.Feldname)
                                  .Where(x => !x.StartsWith("rvwp_") && !x.StartsWith("B:"))
                                  .ToList();
            if (mitBild)
            {
                felder.Add("aaus_bild_name");
            }
            // Distinct removes repeats: fields a, b, a give ", a, b". With no fields, <<Spalten>>
            // becomes empty and only rvwp.* is selected.
            return _Sql.Replace("<<Spalten>>", string.Concat(felder.Distinct().Select(x => ", " + x)))
                       .Replace("<<Joins>>", _FilterJoins.ErstelleJoins());
        }

        /// <summary>
        /// A key present in both sources takes the RetListenDefinitionen entry. Null article
        /// definitions or an unknown key give null, which ErstelleSql filters out.
        /// </summary>
        private ListenDefinition _ErmittleDefinition(int listenreferenz, Dictionary<int, ListenDefinition> artikellistenDefinitionen)
        {
            if (_ListenDefinitionen.ContainsKey(listenreferenz))
            {
                return _ListenDefinitionen[listenreferenz];
            }
            return artikellistenDefinitionen != null && artikellistenDefinitionen.ContainsKey(listenreferenz) ? artikellistenDefinitionen[listenreferenz] : null;
        }
    }
}
