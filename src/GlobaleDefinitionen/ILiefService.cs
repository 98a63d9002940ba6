using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Lieferanten und Hersteller (lief).</summary>
    public interface ILiefService : IImplementation<Lief>
    {
        /// <summary>Die Hersteller, denen der Artikelimport seine Zeilen zuordnet: alle Lieferanten des Mandanten.</summary>
        ObservableCollection<Lief> HoleAlleFuerArtikelImport(ServerParameter parameter);

        /// <summary>Die hoechste Lieferantennummer (lief_lief) des Mandanten, 0 ohne Lieferanten.</summary>
        decimal ErmittleMaxLieferantennummer(ServerParameter parameter);

        /// <summary>Die Lieferanten der Schluessel mit der Mailadresse (adre_email) ihrer Bestell- bzw. Retourenanschrift (lief_ansart_retoure).</summary>
        ObservableCollection<Lief> HoleAlleLieferantenMitEmailadresse(ServerParameter parameter, IList<string> keyLiefs, bool istRetoure);
    }
}
