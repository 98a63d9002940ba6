/*
 * Describes one field transfer between an Artikel and a MasArtikelUebersicht, identified by its
 * field name.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelMerkmaleUebernahme
    {
        string Feldname();
        void Uebernehme(ServerParameter serverParameter, Artikel artikel, MasArtikelUebersicht masArtikelUebersicht);
    }
}
