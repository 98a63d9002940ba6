using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle ambm: Zeile je Mandant, Artikel, Ausfuehrung und Lieferant.</summary>
    public class AmbmMapper : FachschluesselDatenMapper<Ambm>, IAmbmMapper
    {
        public AmbmMapper() : base(true, "ambm_mandant", "ambm_key_agru", "ambm_key_aaus", "ambm_key_lief")
        {}
    }
}
