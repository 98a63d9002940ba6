/*
 * Declares the steps of a dispo booking, which run after InitialisiereMapper sets the IDbZugriff.
 * A caller can fetch an order by number and find or create its order article. It can then book
 * plus or minus positions, or change a dispo quantity for a branch and article.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Schreibbefehle der Dispo-Buchungen auf bkop/bpar/bpag/abes, im Datenzugriff des Aufrufers.</summary>
    public interface IDispoBuchungMapper
    {
        void InitialisiereMapper(IDbZugriff dbZugriff);
        Bkop HoleAuftrag(ServerParameter serverParameter, int bestellnummer);
        /// <summary>
        /// Returns a short, which matches the laufendeNummer parameter that BucheDispoPlusPosition
        /// takes.
        /// </summary>
        short ErmittleOderErstelleAuftragsartikel(ServerParameter serverParameter, IBuchungDispoPlus buchung);
        void BucheDispoPlusPosition(ServerParameter serverParameter, IBuchungDispoPlus buchung, short laufendeNummer, BuchungDispoPlusPosition position);
        /// <summary>
        /// Unlike the plus booking, returns an int and takes the position as an interface.
        /// </summary>
        int BucheDispoMinusPosition(ServerParameter serverParameter, IBuchungDispoMinus buchung, IBuchungDispoMinusPosition position);
        /// <summary>
        /// Changes one dispo quantity, chosen by keyFili, keyAgru, keyAaus and posRef, to a decimal
        /// menge.
        /// </summary>
        void AendereDispoMenge(ServerParameter serverParameter, int keyFili, int keyAgru, byte keyAaus, byte posRef, decimal menge);
    }
}
