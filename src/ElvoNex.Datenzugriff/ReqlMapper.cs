/*
 * Saves rows of dbo.reql. An element in Error status only gets its reql_exception column written,
 * found by mandant and key. Every other status goes through the base mapper's Speichere.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Das Anfrageprotokoll (dbo.reql). Ein Eintrag im Status Error bekommt seinen Fehler (reql_exception).</summary>
    public class ReqlMapper : DatenMapper<Reql>, IReqlMapper
    {
        private const string _SqlSpeichereFehler = "UPDATE dbo.reql SET reql_exception = @Exception WHERE reql_mandant = @Mandant AND reql_key_reql = @Key";

        public override FehlerObjekt Speichere(ServerParameter serverParameter, Reql element)
        {
            // Only Error elements skip the generic save. The UPDATE sets no other column, so other
            // changed fields of such an element are not written.
            if (element.Status != ElementStatus.Error)
            {
                return base.Speichere(serverParameter, element);
            }
            DbZugriff.FuehreBefehlAus(_SqlSpeichereFehler, new Dictionary<string, object>
            {
                { "@Exception", element.reql_exception }, { "@Mandant", element.reql_mandant }, { "@Key", element.reql_key_reql }
            });
            // A new, empty FehlerObjekt is returned even when the UPDATE matched no row.
            return new FehlerObjekt();
        }
    }
}
