/*
 * Takes a database access via InitialisiereImplementation, then transfers a supplier discount for
 * a supplier key, keyAgru and keyAaus.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface ILieferantenRabattUebernehmer
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        FehlerObjekt UebernehmeLieferantenRabatt(ServerParameter serverParameter, int liefKeyLief, int keyAgru,
            byte keyAaus);
    }
}
