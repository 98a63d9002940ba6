using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die Marktplaetze (mapl).</summary>
    public interface IMaplService : IImplementation<Mapl>
    {
        IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe);

        /// <summary>Alle Marktplaetze; mapl_aktiv, wenn die Artikelausfuehrung dort eingestellt ist (ampl).</summary>
        IList<Mapl> HoleAlleMaplAktivUndNichtAktiv(ServerParameter parameter, int keyAgru, byte keyAaus);
    }
}
