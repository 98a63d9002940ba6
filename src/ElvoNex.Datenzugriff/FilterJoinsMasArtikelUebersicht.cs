using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Joins, die die Filter der MAS-Suche brauchen: die Bestellungen des Artikels (bpar, bkop) fuer Belegnummer und Auftragssaison,
    /// die bereinigten Bestellnummern (nur Buchstaben und Ziffern, gross) fuer die Bestellnummer.
    /// Keine dieser Spalten ist verschluesselt: istDieDbVerschluesselt aendert an den Joins nichts.
    /// </summary>
    public class FilterJoinsMasArtikelUebersicht
    {
        private const string _BestellungJoin = @"
  JOIN dbo.bpar ON bpar_mandant = aaus_mandant AND bpar_key_agru = aaus_key_agru AND bpar_key_aaus = aaus_key_aaus
  JOIN dbo.bkop ON bkop_mandant = bpar_mandant AND bkop_bestnr = bpar_bestnr";

        private const string _BereinigtJoin = @"
  CROSS JOIN LATERAL (SELECT upper(regexp_replace(COALESCE(aaus_lianr, ''), '[^[:alnum:]]', '', 'g')) AS aaus_lianr_bereinigt,
                             upper(regexp_replace(COALESCE(aaus_ordernr, ''), '[^[:alnum:]]', '', 'g')) AS aaus_ordernr_bereinigt) bereinigt";

        public FilterJoinsMasArtikelUebersicht(bool istDieDbVerschluesselt)
        {
        }

        public string ErstelleJoinsFuer(IEnumerable<Filterkriterium> filter)
        {
            var felder = _Felder(filter).ToList();
            var joins = string.Empty;
            if (felder.Any(x => x.StartsWith("bkop_")))
            {
                joins += _BestellungJoin;
            }

            if (felder.Any(x => x.EndsWith("_bereinigt")))
            {
                joins += _BereinigtJoin;
            }

            return joins;
        }

        private static IEnumerable<string> _Felder(IEnumerable<Filterkriterium> filter)
        {
            return (filter ?? Enumerable.Empty<Filterkriterium>())
                .SelectMany(x => x.FilterListe != null && x.FilterListe.Count > 0 ? _Felder(x.FilterListe) : new[] { (x.Tabellenfeld ?? string.Empty).ToLowerInvariant() });
        }
    }
}
