using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle nosm: Zeile je Mandant und Lieferant.</summary>
    public class NosmMapper : FachschluesselDatenMapper<Nosm>, INosmMapper
    {
        public NosmMapper() : base(true, "nosm_mandant", "nosm_key_lief")
        {}
    }
}
