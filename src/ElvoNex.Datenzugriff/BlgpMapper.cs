using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle blgp: Zeile je Mandant und Belegposition.</summary>
    public class BlgpMapper : FachschluesselDatenMapper<Blgp>, IBlgpMapper
    {
        public BlgpMapper() : base(true, "blgp_mandant", "blgp_key_blgp")
        {}
    }
}
