using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>ampl: eine Zeile je Mandant, Artikel, Ausfuehrung und Marktplatz.</summary>
    public class AmplMapper : FachschluesselDatenMapper<Ampl>, IAmplMapper
    {
        public AmplMapper() : base(true, "ampl_mandant", "ampl_key_agru", "ampl_key_aaus", "ampl_key_mapl")
        {}
    }
}
