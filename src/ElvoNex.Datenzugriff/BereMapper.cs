using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>bere: die Systemrechte der Benutzer (ohne Mandant).</summary>
    public class BereMapper : FachschluesselDatenMapper<Bere>, IBereMapper
    {
        public BereMapper() : base(false, "bere_userid", "bere_recht")
        {}
    }
}
