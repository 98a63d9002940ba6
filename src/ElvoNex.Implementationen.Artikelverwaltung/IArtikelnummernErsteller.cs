/*
 * Declares creating an article number string from server parameters and a
 * BrieArtikelErzeugerParameter.
 */
using Implementationen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelnummernErsteller
    {
        string Erstelle(ServerParameter serverParameter, BrieArtikelErzeugerParameter brieArtikelErzeugerParameter);
    }
}
