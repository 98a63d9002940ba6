using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle ages: Zeile je Mandant und Geschlecht.</summary>
    public class AgesMapper : FachschluesselDatenMapper<Ages>, IAgesMapper
    {
        public AgesMapper() : base(true, "ages_mandant", "ages_geschlecht")
        {}
    }
}
