/*
 * Resolves the image directory through the path organiser, joins it with the trimmed file name,
 * and reads the file's bytes. Each step can end in null: a blank name, no directory, no file, or
 * an exception, which is also logged.
 */
using System;
using System.IO;
using ElvoNex;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Laedt ein Artikelbild aus dem Bildverzeichnis (Option 5001); ohne Namen, Verzeichnis oder Datei: null.</summary>
    public class IposBilderLader : IDateiLader
    {
        private readonly IBildpfadOrganisator _BildpfadOrganisator;
        private readonly IDateiBasisOperationen _DateiBasisOperationen;

        public IposBilderLader() : this(new BildpfadOrganisator(), new DateiBasisOperationen())
        {
        }

        public IposBilderLader(IBildpfadOrganisator bildpfadOrganisator, IDateiBasisOperationen dateiBasisOperationen)
        {
            _BildpfadOrganisator = bildpfadOrganisator;
            _DateiBasisOperationen = dateiBasisOperationen;
        }

        public byte[] LadeDatei(ServerParameter serverParameter, string dateiname)
        {
            // Checked before the try, so a blank name causes no directory lookup and no log entry.
            if (string.IsNullOrWhiteSpace(dateiname))
            {
                return null;
            }
            try
            {
                var bildpfad = _BildpfadOrganisator.ErmittleBildpfad(serverParameter);
                if (string.IsNullOrEmpty(bildpfad))
                {
                    return null;
                }
                // Both parts go through DateiBasisOperationen.Pfad before Path.Combine, and the
                // name is trimmed first so surrounding spaces stay out of the path.
                var datei = Path.Combine(DateiBasisOperationen.Pfad(bildpfad), DateiBasisOperationen.Pfad(dateiname.Trim()));
                // Existence is checked through the injected operations, and the bytes are then
                // read with File.ReadAllBytes.
                return _DateiBasisOperationen.ExistiertDieDatei(datei) ? File.ReadAllBytes(datei) : null;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return null;
            }
        }
    }
}
