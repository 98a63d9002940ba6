/*
 * PruefeWarengruppenhierarchie runs a single update for the client of the server parameters and
 * returns an empty FehlerObjekt. No rows are read back.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Warengruppen (dbo.wgru).</summary>
    public class WgruMapper : DatenMapper<Wgru>
    {
        // Eine Warengruppe ohne FEDAS-Zuordnung, deren Nummer eine FEDAS-Produktgruppe ist, gehoert zu dieser.
        private const string _SqlHierarchie = "UPDATE dbo.wgru SET wgru_fedas = wgru_warengrp WHERE wgru_mandant = @Mandant"
            + " AND ISNULL(wgru_fedas, '') = '' AND wgru_warengrp IN (SELECT fedas FROM dbo.fedas)";

        public FehlerObjekt PruefeWarengruppenhierarchie(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            // Empty strings count as missing, the same as NULL, because of the ISNULL(..., '') =
            // '' test.
            DbZugriff.FuehreBefehlAus(_SqlHierarchie, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } });
            return new FehlerObjekt();
        }
    }
}
