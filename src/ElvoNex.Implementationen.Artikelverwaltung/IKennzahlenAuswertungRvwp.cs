/*
 * Declares fetching a KennzahlenWerteRvwp result, a type from the article mapping namespace, for
 * an Artikeldaten object.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenAuswertungRvwp
    {
        KennzahlenWerteRvwp ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
