/*
 * Adds a second initialiser that takes an IDbZugriff for article price options, and a read of
 * selections for a list of keyDiku values.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKundeEinerDispoZuordnenAuswahlMapper : IDatenMapper<KundeEinerDispoZuordnenAuswahl>
    {
        void InitialisiereArtikelpreisOptionen(IDbZugriff dbZugriff);

        IList<KundeEinerDispoZuordnenAuswahl> HoleAuswahlenFuer(ServerParameter serverParameter, IList<int> keyDikuListe);
    }
}
