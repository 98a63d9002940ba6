using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
    public interface IEigenschaftsPrueferWerteVergleich
    {
        /// <summary>Die Aenderung vom alten zum neuen Wert; null, wenn sich nichts aendert.</summary>
        Aenderung Pruefe(string alterWert, string neuerWert);
    }
}
