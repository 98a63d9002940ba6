using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Edi.Interfaces
{
    /// <summary>
    /// Callers can test the returned FehlerObjekt with HatFehler().
    /// </summary>
    public interface ISarzZuordnungsService
    {
        /// <summary>Macht die Artikel, deren EAN ein Schaufensterartikel hat (sarz), zu Schaufensterartikeln.</summary>
        FehlerObjekt OrdneZu(ServerParameter serverParameter);
    }
}
