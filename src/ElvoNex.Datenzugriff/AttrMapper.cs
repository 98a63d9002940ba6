using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle attr: Zeile je Mandant, Artikel und Ausfuehrung.</summary>
    public class AttrMapper : FachschluesselDatenMapper<Attr>, IAttrMapper
    {
        public AttrMapper() : base(true, "attr_mandant", "attr_key_agru", "attr_key_aaus")
        {}
    }
}
