using ElvoNex.Datenzugriff.Artikelverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>Die Rechnungskoepfe (ivok).</summary>
    public interface IIvokService : IImplementation<Ivok>
    {
        /// <summary>Setzt ivok_status (unter 9, Storno) nach ihren Positionen: 0 keine, 1 ein Teil, 2 alle zugeordnet.</summary>
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter);

        FehlerObjekt AktualisiereStatusFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, byte status);

        FehlerObjekt AktualisiereLieferantendatenAusLieferantenstamm(ServerParameter serverParameter);

        FehlerObjekt AktualisiereLieferantendatenAusArtikelstamm(ServerParameter serverParameter);
    }
}
