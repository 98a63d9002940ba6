/*
 * Sets running numbers on articles after InitialisiereImplementation supplies an IDbZugriff.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface ILaufendeNummerErmittler
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        Artikel SetzeDieLaufendeNummerFuerArtikel(ServerParameter serverParameter, Artikel artikel);

        /// <summary>
        /// Takes no ServerParameter and returns nothing, so it works on the passed Artikel alone.
        /// </summary>
        void SetzeLaufendeNummerIn(Artikel artikel);
        void ErzeugeArtikelnummerVerwalterUndErmittleLfdnrIndex(ServerParameter parameter);
    }
}
