/*
 * Declares one mapping from a sortierung string to another string.
 */
namespace Implementationen
{
    public interface IPmaSortierungStringErzeuger
    {
        string Erzeuge(string sortierung);
    }
}
