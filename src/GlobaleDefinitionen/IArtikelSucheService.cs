/*
 * Declares two in-process searches that each return a list of ArtikelSuche. One takes several
 * article numbers and a supplier key, and the other takes a supplier article number, an input
 * string and a hit count.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Sucht Artikel. Nur im Prozess genutzt.</summary>
    public interface IArtikelSucheService
    {
        IList<ArtikelSuche> HoleSuchergebnisFuerVedes(ServerParameter serverParameter, string anr, string vedesAnr, string herstellerAnr, int keyLief);

        IList<ArtikelSuche> HoleSuchergebnisViaArtikelnummer(ServerParameter serverParameter, string lieferantenArtikelnummer, string eingabe, int maximaleAnzahlTreffer);
    }
}
