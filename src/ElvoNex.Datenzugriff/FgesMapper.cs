using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle fges: Zeile je FEDAS-Code (ohne Mandant).</summary>
    public class FgesMapper : FachschluesselDatenMapper<Fges>, IFgesMapper
    {
        public FgesMapper() : base(false, "fges_fedas")
        {}
    }
}
