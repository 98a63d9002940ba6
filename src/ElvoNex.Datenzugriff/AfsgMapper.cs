using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle afsg: Zeile je Artikel, Ausfuehrung und Groesse (ohne Mandant).</summary>
    public class AfsgMapper : FachschluesselDatenMapper<Afsg>, IAfsgMapper
    {
        public AfsgMapper() : base(false, "afsg_key_agru", "afsg_key_aaus", "afsg_pos_ref")
        {
        }
    }
}
