/*
 * Mapper contract for invoice heads: recomputes their status, sets one head's status, and fills in
 * a missing supplier from the supplier or article master.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface IIvokMapper : IDatenMapper<Ivok>
    {
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter);

        FehlerObjekt AktualisiereStatusFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, byte status);

        FehlerObjekt AktualisiereLieferantendatenAusLieferantenstamm(ServerParameter serverParameter);

        FehlerObjekt AktualisiereLieferantendatenAusArtikelstamm(ServerParameter serverParameter);
    }
}
