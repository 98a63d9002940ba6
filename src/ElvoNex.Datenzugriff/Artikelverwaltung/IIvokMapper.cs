using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface IIvokMapper : IDatenMapper<Ivok>
    {
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter);
    }
}
