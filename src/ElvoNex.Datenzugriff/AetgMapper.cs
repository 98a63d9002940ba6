using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle aetg: Zeile je Mandant, Artikel, Ausfuehrung und Groesse; auch Unveraendertes wird geschrieben.</summary>
    public class AetgMapper : FachschluesselDatenMapper<Aetg>, IAetgMapper
    {
        public AetgMapper() : base(true, "aetg_mandant", "aetg_key_agru", "aetg_key_aaus", "aetg_pos_ref")
        {
            SpeichereUnveraenderte = true;
        }
    }
}
