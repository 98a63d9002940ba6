/*
 * Adds a status update and an article data update that take only the ServerParameter, with no keys
 * or filter.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IIvopMapper : IDatenMapper<Ivop>
    {
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter);

        FehlerObjekt AktualisiereArtikeldaten(ServerParameter serverParameter);
    }
}
