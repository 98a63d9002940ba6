using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle fwgr: Zeile je Mandant und FEDAS-Code.</summary>
    public class FwgrMapper : FachschluesselDatenMapper<Fwgr>, IFwgrMapper
    {
        /// <summary>
        /// Key columns in this order: mandant, then FEDAS code.
        /// </summary>
        public FwgrMapper() : base(true, "fwgr_mandant", "fwgr_fedas")
        {}
    }
}
