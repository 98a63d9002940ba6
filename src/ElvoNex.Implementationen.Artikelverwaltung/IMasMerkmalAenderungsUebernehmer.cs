/*
 * Holds a field list set through UebernehmeFeldListe and an OhneSais switch; Uebernehme takes an
 * Artikel, a MasArtikelUebersicht and the article's Mapl list and returns an Artikel.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IMasMerkmalAenderungsUebernehmer
    {
        List<string> BetroffeneFelder { get; }

        bool OhneSais { get; set; }

        void UebernehmeFeldListe(IList<string> feldliste);

        Artikel Uebernehme(ServerParameter serverParameter, Artikel artikel, MasArtikelUebersicht masArtikelUebersicht, IList<Mapl> marktPlatzeDesArtikels);
    }
}
