using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class IvopMapper : DatenMapper<Ivop>, IIvopMapper
    {
        private const string _SqlAktualisiereStatus = @"
UPDATE dbo.ivop ivop
   SET ivop_status = (SELECT CASE WHEN COALESCE(SUM(wezi.wezi_menge), 0) = 0 THEN 0 WHEN SUM(wezi.wezi_menge) < ivop.ivop_menge THEN 1 ELSE 2 END
                        FROM dbo.wezi wezi
                       WHERE wezi.wezi_mandant = @Mandant AND wezi.wezi_key_ivod = ivop.ivop_key_ivod
                         AND wezi.wezi_key_ivok = ivop.ivop_key_ivok AND wezi.wezi_key_ivop = ivop.ivop_key_ivop)";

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
