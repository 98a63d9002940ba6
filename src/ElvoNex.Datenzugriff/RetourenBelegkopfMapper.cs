/*
 * Loads a supplier from dbo.lief together with the dbo.adre row whose key equals the supplier key.
 * Both are read from the same result row into one RetourenBelegkopf as two separate objects.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Lieferant (lief) mit seiner Anschrift (adre, gleicher Schluessel wie der Lieferant) der gewuenschten Anschriftart.</summary>
    public class RetourenBelegkopfMapper : DatenMapper<RetourenBelegkopf>, IRetourenBelegkopfMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT *
  FROM dbo.lief WITH (NOLOCK)
  JOIN dbo.adre WITH (NOLOCK)
    ON adre_key_adre = lief_key_lief
 WHERE lief_mandant = @Mandant " + PlatzhalterWhere;
        }

        /// <summary>
        /// Filters on supplier key and adre_ansart. If several rows match, the first is returned;
        /// if none match, null.
        /// </summary>
        public RetourenBelegkopf HoleLieferantenNachAnschriftart(ServerParameter serverParameter, int keyLief, short anschriftart)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "lief_key_lief", keyLief),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "adre_ansart", anschriftart)
            }).FirstOrDefault();
        }

        public override RetourenBelegkopf ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            // The record is cast to IDataReader, so the caller must pass a reader. Each nested
            // mapper picks its own columns out of the same SELECT * row.
            return new RetourenBelegkopf
            {
                Lief = new DatenMapper<Lief>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz),
                Adre = new DatenMapper<Adre>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz)
            };
        }
    }
}
