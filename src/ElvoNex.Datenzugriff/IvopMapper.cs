/*
 * Runs two set-based commands on invoice positions for the mandant of the server parameter. One
 * calls a database function that recalculates position status; the other fills article, variant
 * and size from the EAN table for positions that still have no article.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class IvopMapper : DatenMapper<Ivop>, IIvopMapper
    {
        private const string _SqlAktualisiereStatus = "SELECT dbo.INV_AktualisierePositionsstatus(@Mandant, NULL, NULL)";

        // Artikel, Ausfuehrung und Groesse einer Position ohne Artikel aus ihrer EAN (aean).
        private const string _SqlAktualisiereArtikeldaten = @"
UPDATE dbo.ivop ivop
   SET ivop_key_agru = aean.aean_key_agru, ivop_key_aaus = aean.aean_key_aaus, ivop_pos_ref = aean.aean_pos_ref
  FROM dbo.aean aean
 WHERE aean.aean_mandant = @Mandant AND aean.aean_ean13 = ivop.ivop_ean AND COALESCE(ivop.ivop_key_agru, 0) = 0";

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(_SqlAktualisiereStatus, _ErstelleParameterliste());
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereArtikeldaten(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(_SqlAktualisiereArtikeldaten, _ErstelleParameterliste());
            return new FehlerObjekt();
        }
    }
}
