using GlobaleDefinitionen;
using GlobaleDefinitionen.Artikelverwaltung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle afsk: Zeile je Artikel, Ausfuehrung und Sortiment (ohne Mandant).</summary>
    public class AfskMapper : FachschluesselDatenMapper<Afsk>, IAfskMapper
    {
        public AfskMapper() : base(false, "afsk_key_agru", "afsk_key_aaus", "afsk_sortiment")
        {}
    }
}
