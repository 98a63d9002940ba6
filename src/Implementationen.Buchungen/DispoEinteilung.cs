/*
 * Explicit values start at 1, so a default or zero DispoEinteilung matches no member.
 */
namespace Implementationen.Buchungen
{
    public enum DispoEinteilung
    {
        FreieEinteilung = 1,
        Festsortiment = 2,
        FestsortimentUndFreieEinteilung = 3
    }
}
