using GlobaleDefinitionen;

namespace GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Wandelt einen gespeicherten Artikel in den ListenArtikel der Lieferantenlisten.</summary>
    public interface IInListenArtikelWandler
    {
        /// <summary>
        /// InListenArtikelWandler returns null when artikel, its Grunddaten or its Ausfuehrung is
        /// missing.
        /// </summary>
        ListenArtikel ErzeugeListenArtikel(Artikel artikel, FehlerObjekt fehlerObjekt);
    }
}
