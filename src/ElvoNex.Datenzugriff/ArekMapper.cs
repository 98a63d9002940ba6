using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle arek: Zeile je Mandant, Artikel, Ausfuehrung, Groesse und Ab-Datum.</summary>
    public class ArekMapper : FachschluesselDatenMapper<Arek>, IArekMapper
    {
        public ArekMapper() : base(true, "arek_mandant", "arek_key_agru", "arek_key_aaus", "arek_pos_ref", "arek_ab")
        {}
    }
}
