using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public class IvokMapper : DatenMapper<Ivok>, IIvokMapper
    {
        private const string _SqlAktualisiereStatus = @"
UPDATE dbo.ivok ivok
   SET ivok_status = (SELECT CASE WHEN COUNT(*) > 0 AND MIN(ivop.ivop_status) = 2 THEN 2 WHEN MAX(ivop.ivop_status) > 0 THEN 1 ELSE 0 END
                        FROM dbo.ivop ivop
                       WHERE ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok)
 WHERE ivok.ivok_status < 9";

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(_SqlAktualisiereStatus, _ErstelleParameterliste());
            return new FehlerObjekt();
        }
    }
}
