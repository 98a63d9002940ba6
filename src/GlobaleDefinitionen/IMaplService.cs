using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die Marktplaetze (mapl).</summary>
    public interface IMaplService : IImplementation<Mapl>
    {
        IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe);
    }
}
