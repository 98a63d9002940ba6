/*
 * Empty subinterface that fixes IBildKopierer's type argument to SchaufensterArtikelExport.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    public interface ISchaufensterBildKopierer : IBildKopierer<SchaufensterArtikelExport>
    {
    }
}
