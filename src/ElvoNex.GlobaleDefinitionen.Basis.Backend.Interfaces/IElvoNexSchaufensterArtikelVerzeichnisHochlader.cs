/*
 * Empty subinterface that adds no members to ISchaufensterArtikelVerzeichnisHochlader.
 */
namespace ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces
{
    public interface IElvoNexSchaufensterArtikelVerzeichnisHochlader : ISchaufensterArtikelVerzeichnisHochlader
    {
    }
}
