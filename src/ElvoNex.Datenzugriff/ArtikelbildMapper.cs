using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mapper der ArtikelbildImplementation; Artikelbilder sind Dateien, keine Tabelle: er wird nicht abgefragt.</summary>
    public class ArtikelbildMapper : DatenMapper<Artikelbild>, IArtikelbildMapper
    {
    }
}
