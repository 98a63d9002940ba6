/*
 * Declares one void method on a single SchaufensterArtikelExport, so results come back only
 * through that object or side effects.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelMarktplatzErmittler
    {
        void ErmittleMarktplaetze(ServerParameter serverParameter, SchaufensterArtikelExport artikelExport);
    }
}
