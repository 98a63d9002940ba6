using ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces;

namespace Implementationen.EDI
{
    /// <summary>Laedt das Verzeichnis auf den FTP-Server des ElvoNex-Schaufensters (App.config: ElvoNexSchaufensterFtp…).</summary>
    public class ElvoNexSchaufensterArtikelVerzeichnisHochlader : SchaufensterArtikelVerzeichnisHochlader, IElvoNexSchaufensterArtikelVerzeichnisHochlader
    {
        /// <summary>
        /// Settings are read as ElvoNexSchaufensterFtp, ElvoNexSchaufensterFtpBenutzer and
        /// ElvoNexSchaufensterFtpPasswort.
        /// </summary>
        protected override string _Schluessel
        {
            get { return "ElvoNexSchaufenster"; }
        }
    }
}
