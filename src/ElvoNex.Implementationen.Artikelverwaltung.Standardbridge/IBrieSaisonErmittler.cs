using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Ermittelt die Saison zu <see cref="Brie">importierten Artikeln</see>.
    /// </summary>
    public interface IBrieSaisonErmittler
    {
        /// <summary>
        /// Nullable: null while no season has been determined.
        /// </summary>
        byte? Saison { get; }

        /// <summary>
        /// Key matching Saison; null in the same case.
        /// </summary>
        int? SaisonKey { get; }

        /// <summary>
        /// Initalisiert die Implementation mit einer hilfsleitung.
        /// </summary>
        /// <param name="dbZugriff">Datenzugriff</param>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        string ErmittelSaison(ServerParameter serverParameter, Brie brie);

        string HoleStandardSaison(ServerParameter serverParameter);
    }
}
