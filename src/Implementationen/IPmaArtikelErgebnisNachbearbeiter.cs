/*
 * Declares two passes over a PreismodulArtikelErgebnis for a Pmak; the second also takes an int
 * key.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IPmaArtikelErgebnisNachbearbeiter
    {
        PreismodulArtikelErgebnis Bearbeite(Pmak aktion, PreismodulArtikelErgebnis artikelergebnis);
        PreismodulArtikelErgebnis BearbeiteHinzugefuegteArtikel(Pmak aktion, PreismodulArtikelErgebnis artikelergebnis, int key);
    }
}
