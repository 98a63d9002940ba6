using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    /// <summary>Tabelle nose: Zeile je Mandant und Lieferant.</summary>
    public class NoseMapper : FachschluesselDatenMapper<Nose>, INoseMapper
    {
        /// <summary>
        /// Business key is nose_mandant plus nose_key_lief.
        /// </summary>
        public NoseMapper() : base(true, "nose_mandant", "nose_key_lief")
        {}
    }
}
