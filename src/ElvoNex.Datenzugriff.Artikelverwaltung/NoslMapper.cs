using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    /// <summary>Tabelle nosl: Zeile je Mandant, Artikel und Ausfuehrung (ein NOS-Lieferant).</summary>
    public class NoslMapper : FachschluesselDatenMapper<Nosl>, INoslMapper
    {
        /// <summary>
        /// Business key is nosl_mandant, nosl_key_agru and nosl_key_aaus.
        /// </summary>
        public NoslMapper() : base(true, "nosl_mandant", "nosl_key_agru", "nosl_key_aaus")
        {}
    }
}
