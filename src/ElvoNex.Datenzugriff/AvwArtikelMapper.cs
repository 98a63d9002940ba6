using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAvwArtikelMapper : IDatenMapper<AvwArtikel>
    {
    }

    /// <summary>AvwArtikel haben keine eigene Tabelle: AvwArtikelImplementation setzt sie aus den Artikeldaten und den Diensten zusammen.</summary>
    public class AvwArtikelMapper : DatenMapper<AvwArtikel>, IAvwArtikelMapper
    {
    }
}
