/*
 * Reads goods-receipt positions with their assigned quantity, and updates the distribution key or
 * the product-marking assignment for a list of position keys. Both updates build their IN list
 * through _MitSchluesseln. It adds one parameter per key to the same dictionary that is then sent
 * with the SQL, and VlogMapper uses the same helper. In the select, wpag_menge holds the summed
 * wezi quantity, not the stored receipt quantity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Wareneingangspositionen (wpag): die zugeordnete Menge ist die Summe ihrer Rechnungszuordnungen (wezi); die Zuordnung zu
    /// einer Artikelkennzeichnung steht in wpag_key_akez, der Verteilschluessel in wpag_key_vert.
    /// </summary>
    public class WpagMapper : DatenMapper<Wpag>, IWpagMapper
    {
        /// <summary>
        /// LEFT JOIN with COALESCE gives 0 for a position without wezi rows. For example, wezi rows
        /// of 3 and 2 give wpag_menge 5.
        /// </summary>
        private const string _SqlZugeordneteMenge = @"
SELECT wpag.wpag_mandant, wpag.wpag_key_wpag, wpag.wpag_key_wkop, wpag.wpag_key_wpar, COALESCE(SUM(wezi.wezi_menge), 0) AS wpag_menge
  FROM dbo.wpag wpag WITH (NOLOCK)
  LEFT JOIN dbo.wezi wezi WITH (NOLOCK)
    ON wezi.wezi_key_wpag = wpag.wpag_key_wpag
 WHERE wpag.wpag_mandant = @Mandant " + PlatzhalterWhere + @"
 GROUP BY wpag.wpag_mandant, wpag.wpag_key_wpag, wpag.wpag_key_wkop, wpag.wpag_key_wpar";

        private const string _SqlAktualisiereVerteilschluessel = @"
UPDATE dbo.wpag
   SET wpag_key_vert = @KeyVert
 WHERE wpag_mandant = @Mandant
   AND wpag_key_wpag IN (<<Schluessel>>)";

        private const string _SqlAktualisiereZuordnungen = @"
UPDATE dbo.wpag
   SET wpag_key_akez = @KeyAkez
 WHERE wpag_mandant = @Mandant
   AND wpag_key_wkop = @KeyWkop
   AND wpag_key_wpar = @KeyWpar
   AND wpag_key_wpag IN (<<Schluessel>>)";

        public WpagMapper()
        {
        }

        public WpagMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public ObservableCollection<Wpag> HoleZugeordneteMengeFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            return _HoleAlleFuerFilter(serverParameter, filterkriterien, _SqlZugeordneteMenge);
        }

        public FehlerObjekt AktualisiereVerteilschluessel(ServerParameter serverParameter, IEnumerable<int> keyWpags, int keyVert)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyVert"] = keyVert;
            // Returns an empty FehlerObjekt even when no row matched.
            DbZugriff.FuehreBefehlAus(_MitSchluesseln(_SqlAktualisiereVerteilschluessel, keyWpags, parameter), parameter);
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereZuordnungen(ServerParameter serverParameter, int keyWkop, int keyWpar, IEnumerable<int> keyWpags, int keyAkez)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAkez"] = keyAkez;
            parameter["@KeyWkop"] = keyWkop;
            // Only positions of the given header and article line change. Zero updated rows is
            // reported as an error.
            parameter["@KeyWpar"] = (short)keyWpar;
            var anzahl = DbZugriff.FuehreBefehlAus(_MitSchluesseln(_SqlAktualisiereZuordnungen, keyWpags, parameter), parameter);
            return anzahl > 0 ? new FehlerObjekt() : new FehlerObjekt("Keine Wareneingangsposition zum Zuordnen gefunden.");
        }

        /// <summary>Setzt fuer jeden Schluessel einen Parameter @Key{i} in die IN-Liste.</summary>
        internal static string _MitSchluesseln(string sql, IEnumerable<int> schluessel, IDictionary<string, object> parameter)
        {
            // Select runs lazily, so it is ToList that writes the parameters. Keys 7 and 9 give
            // @Key0 = 7, @Key1 = 9 and the text "@Key0, @Key1".
            var namen = schluessel.Select((wert, i) =>
            {
                parameter["@Key" + i] = wert;
                return "@Key" + i;
            }).ToList();
            // An empty key list becomes IN (NULL), which matches no row, instead of an empty IN
            // ().
            return sql.Replace("<<Schluessel>>", namen.Count == 0 ? "NULL" : string.Join(", ", namen));
        }
    }
}
