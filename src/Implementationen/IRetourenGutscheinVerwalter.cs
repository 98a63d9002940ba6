using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRetourenGutscheinVerwalter
    {
        /// <summary>
        /// The database access reaches the object only through this method.
        /// </summary>
        void InitialisereDbZugriff(IDbZugriff dbZugriff);
        RetourenGutscheinErstellenAntwort Erstelle(ServerParameter parameter, int keyRvwp, decimal gutscheinwert);
        /// <summary>
        /// Sperre needs both keyRvwp and keyGuts.
        /// </summary>
        FehlerObjekt Sperre(ServerParameter parameter, int keyRvwp, int keyGuts);
    }
}
