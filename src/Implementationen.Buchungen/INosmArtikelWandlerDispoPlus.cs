/*
 * Declares a conversion of NosmArtikel entries with NosmDispoParameter into an IBuchung list.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface INosmArtikelWandlerDispoPlus
    {
        IList<IBuchung> WandleInBuchungDispoPlus(ServerParameter serverParameter, IList<NosmArtikel> nosmArtikelListe, NosmDispoParameter nosmDispoParameter);
    }
}
