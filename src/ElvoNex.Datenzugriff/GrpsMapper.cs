using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle grps: Zeile je Mandant, Groessengang und Groesse.</summary>
    public class GrpsMapper : FachschluesselDatenMapper<Grps>, IGrpsMapper
    {
        /// <summary>
        /// Three key columns in this order: mandant, size range, size position.
        /// </summary>
        public GrpsMapper() : base(true, "grps_mandant", "grps_gg", "grps_pos_ref")
        {}
    }
}
