using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle prla: Zeile je Mandant und Preislage.</summary>
    public class PrlaMapper : FachschluesselDatenMapper<Prla>, IPrlaMapper
    {
        public PrlaMapper() : base(true, "prla_mandant", "prla_key_prla")
        {}
    }
}
