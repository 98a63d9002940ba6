/*
 * Reads the suppliers of a mandant, keyed by lief_key_lief. It also returns the highest supplier
 * number and a selection of suppliers with the e-mail of a chosen address type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Lieferanten (dbo.lief) eines Mandanten, bestimmt durch lief_key_lief.</summary>
    public class LiefMapper : StammdatenMapper<Lief>
    {
        private const string _SqlMaxLieferantennummer = "SELECT ISNULL(MAX(lief_lief), 0) FROM dbo.lief WITH (NOLOCK) WHERE lief_mandant = @Mandant";

        /// <summary>
        /// The left join keeps suppliers without a matching address, with a null e-mail. For
        /// returns the supplier's own return address type is used, otherwise type 1.
        /// </summary>
        private const string _SqlLieferantenMitEmailadresse = @"
SELECT lief.*, adre_email
  FROM dbo.lief WITH (NOLOCK)
  LEFT JOIN dbo.adre WITH (NOLOCK)
    ON adre_key_adre = lief_key_lief
   AND adre_ansart = CASE WHEN @IstRetoure THEN lief_ansart_retoure ELSE 1 END
 WHERE lief_mandant = @Mandant " + PlatzhalterWhere;

        public LiefMapper() : base("lief_mandant", "lief_key_lief")
        {
        }

        public decimal ErmittleMaxLieferantennummer(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            return Convert.ToDecimal(DbZugriff.HoleSkalar(_SqlMaxLieferantennummer, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }

        public ObservableCollection<Lief> HoleAlleLieferantenMitEmailadresse(ServerParameter serverParameter, IList<string> keyLiefs, bool istRetoure)
        {
            // The flag must be set before the query because _ErstelleParameterliste reads it for
            // @IstRetoure, and it stays on this instance for later queries. Keys are parsed with
            // the invariant culture, and a non-numeric key throws.
            _IstRetoure = istRetoure;
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "lief_key_lief",
                keyLiefs.Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToList()), _SqlLieferantenMitEmailadresse);
        }

        private bool _IstRetoure;

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            parameter["@IstRetoure"] = _IstRetoure;
            return parameter;
        }
    }
}
