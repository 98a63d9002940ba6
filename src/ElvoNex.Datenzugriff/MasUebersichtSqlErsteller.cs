using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Das SQL der MAS-Uebersicht: je Artikelausfuehrung (agru, aaus, attr) die Spalten der Listendefinitionen und der Einstellungen,
    /// soweit MasArtikelUebersicht sie hat, mit den Joins, die die Filter brauchen.
    /// Keine Spalte der MAS-Uebersicht ist verschluesselt: istDieDbVerschluesselt aendert an ihr nichts.
    /// </summary>
    public class MasUebersichtSqlErsteller
    {
        private readonly MasListenDefinitionen _ListenDefinitionen;
        private readonly FilterJoinsMasArtikelUebersicht _FilterJoins;

        public MasUebersichtSqlErsteller(MasListenDefinitionen listenDefinitionen, FilterJoinsMasArtikelUebersicht filterJoins, bool istDieDbVerschluesselt)
        {
            _ListenDefinitionen = listenDefinitionen;
            _FilterJoins = filterJoins;
        }

        public string ErstelleSql(IEnumerable<Aein> einstellungen, IEnumerable<Filterkriterium> filter)
        {
            var spalten = _ListenDefinitionen.Values.Select(x => x.Feldname.ToLowerInvariant())
                .Concat(MasListenDefinitionen.SpaltenAus(einstellungen))
                .Where(_IstSpalte).Distinct();

            return "SELECT DISTINCT " + string.Join(", ", spalten) + @"
  FROM dbo.agru
  JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru
  LEFT JOIN dbo.attr ON attr_mandant = aaus_mandant AND attr_key_agru = aaus_key_agru AND attr_key_aaus = aaus_key_aaus"
                + _FilterJoins.ErstelleJoinsFuer(filter) + @"
 WHERE agru_mandant = @Mandant <<PlatzhalterWhere>>
 ORDER BY agru_key_agru, aaus_key_aaus";
        }

        /// <summary>Nur Spalten von agru, aaus und attr, die MasArtikelUebersicht hat (Marktplaetze und andere kommen nicht aus diesem SQL).</summary>
        private bool _IstSpalte(string feldname)
        {
            return (feldname.StartsWith("agru_") || feldname.StartsWith("aaus_") || feldname.StartsWith("attr_"))
                && typeof(MasArtikelUebersicht).GetProperty(feldname, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;
        }
    }
}
