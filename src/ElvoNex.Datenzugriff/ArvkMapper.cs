using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle arvk: Zeile je Mandant, Filiale, Artikel, Ausfuehrung, Groesse und Ab-Datum.</summary>
    public class ArvkMapper : FachschluesselDatenMapper<Arvk>, IArvkMapper
    {
        public ArvkMapper() : base(true, "arvk_mandant", "arvk_key_fili", "arvk_key_agru", "arvk_key_aaus", "arvk_pos_ref", "arvk_ab")
        {}
    }
}
