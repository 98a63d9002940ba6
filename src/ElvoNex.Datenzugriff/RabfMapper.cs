/*
 * Reads the free discounts in position order and replaces them as whole groups. ErsetzeListe first
 * deletes, for each distinct mandant, type, head key and execution found in the list, all discount
 * rows of that group. It then saves every list element as new. Groups that do not appear in the
 * list are left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die freien Rabatte (rabf), nach rabf_posnr sortiert (die Reihenfolge zaehlt bei Kettenrabatten).</summary>
    public class RabfMapper : DatenMapper<Rabf>, IRabfMapper
    {
        /// <summary>
        /// One group is identified by mandant, type, head key and execution.
        /// </summary>
        private const string _SqlLoescheRabatteDesKopfes = @"
DELETE FROM dbo.rabf
 WHERE rabf_mandant  = @Mandant
   AND rabf_typ      = @Typ
   AND rabf_key_rabk = @KeyRabk
   AND rabf_key_aaus = @KeyAaus";

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.rabf WITH (NOLOCK) WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY rabf_posnr";
        }

        /// <summary>Loescht die Rabatte der Rabattkoepfe (Mandant, Typ, Schluessel, Ausfuehrung), die in der Liste vorkommen, und fuegt die Liste ein.</summary>
        public FehlerObjekt ErsetzeListe(ServerParameter serverParameter, IList<Rabf> liste)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // A null list is treated as empty: nothing is deleted and an empty list is saved.
            var elemente = (liste ?? new List<Rabf>()).ToList();
            // Anonymous types compare by value, so Distinct yields one entry per group; five rows
            // spread over two groups cause two deletes.
            foreach (var kopf in elemente.Select(x => new { x.rabf_mandant, x.rabf_typ, x.rabf_key_rabk, x.rabf_key_aaus }).Distinct())
            {
                DbZugriff.FuehreBefehlAus(_SqlLoescheRabatteDesKopfes, new Dictionary<string, object>
                {
                    { "@Mandant", kopf.rabf_mandant },
                    { "@Typ", kopf.rabf_typ },
                    { "@KeyRabk", kopf.rabf_key_rabk },
                    { "@KeyAaus", (short)kopf.rabf_key_aaus }
                });
            }
            foreach (var element in elemente)
            {
                // Every element is saved as new, because its old row was removed by the deletes
                // above.
                element.Status = ElementStatus.Neu;
            }
            return SpeichereListe(serverParameter, elemente);
        }
    }
}
