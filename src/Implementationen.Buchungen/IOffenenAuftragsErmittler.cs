/*
 * Maps keyLief and a bestellnummer to an int, with database access handed over separately.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IOffenenAuftragsErmittler
    {
        void InitialisiereAuftragsErmittler(IDbZugriff dbZugriff);
        int ErmittleBestellnummerFuer(ServerParameter parameter, int keyLief, int bestellnummer);
    }
}
