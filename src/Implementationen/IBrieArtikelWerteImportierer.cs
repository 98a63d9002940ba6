/*
 * After InitialisiereImplementation supplies an IDbZugriff, builds a BrieArtikelErzeugerParameter
 * from a Brie group and the supplied ArtikelErzeugerParameterBestandteile.
 */
using System.Linq;

using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBrieArtikelWerteImportierer
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        BrieArtikelErzeugerParameter ErstelleArtikelErzeugerParameterAusBrieGruppe(ServerParameter serverParameter,
            ArtikelErzeugerParameterBestandteile artikelErzeugerParameterBestandteile,
            IGrouping<int, Brie> brieGruppe);
    }
}
