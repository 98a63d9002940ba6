/*
 * Unpacks an uploaded ZIP file into a target folder as a service operation. The steps run in a
 * fixed order: delete the existing target folder with its contents, extract the archive, delete
 * the archive, then store the folder path for the dealer. The path is stored only if the folder
 * exists after extraction. Any exception in these steps is handed to _BehandleException, whose
 * result is returned. Errors reported while storing the path are only logged, and the operation
 * still returns success.
 */
namespace Implementationen
{
    using GlobaleDefinitionen;
    using System;
    using System.IO.Compression;
    using System.ServiceModel;
    using System.ServiceModel.Activation;

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ZipDateiEntpackenImplementation : BehandleErgebnisExceptionBasis, IZipDateiEntpackenService
    {
        private readonly IDateiBasisOperationen _DateiBasisOperationen;
        private readonly IBrilService _BrilService;

        public ZipDateiEntpackenImplementation()
            : this(new DateiBasisOperationen(), new BrilImplementation())
        {
        }

        public ZipDateiEntpackenImplementation(IDateiBasisOperationen dateiBasisOperationen, IBrilService brilService)
        {
            _DateiBasisOperationen = dateiBasisOperationen;
            _BrilService = brilService;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis EntpackeZipDatei(ServerParameter serverParameter, string dateinameZumEntpackenMitPfad, string entpackenPfad)
        {
            try
            {
                // Removing the old folder recursively first ensures that no pictures from an
                // earlier upload remain next to the new ones.
                _LoescheAlteVerzeichnisUndAlteBilder(entpackenPfad);
                var neueVerzeichnisErstellt = _EntpackeZipFile(dateinameZumEntpackenMitPfad, entpackenPfad);
                // The archive is deleted whenever it exists, even if extraction was skipped.
                _LoescheZipFile(dateinameZumEntpackenMitPfad);
                _SpeichereEntpackVerzeichnisnameInDb(serverParameter, entpackenPfad, neueVerzeichnisErstellt);
                return Ergebnis.Erfolg();
            }
            catch (Exception exc)
            {
                return _BehandleException(serverParameter, exc);
            }
        }

        private void _LoescheZipFile(string dateinameZumEntpackenMitPfad)
        {
            if (_DateiBasisOperationen.ExistiertDieDatei(dateinameZumEntpackenMitPfad))
            {
                _DateiBasisOperationen.DateiLoeschen(dateinameZumEntpackenMitPfad);
            }
        }

        private void _LoescheAlteVerzeichnisUndAlteBilder(string entpackenPfad)
        {
            if (_DateiBasisOperationen.ExistiertDasVerzeichnis(entpackenPfad))
            {
                _DateiBasisOperationen.VerzeichnisLoeschen(entpackenPfad, true);
            }
        }

        private bool _EntpackeZipFile(string zipDateinameMitPfad, string entpackenPfad)
        {
            // Extraction is skipped when the archive is missing or the target path is null or
            // empty.
            if (_DateiBasisOperationen.ExistiertDieDatei(zipDateinameMitPfad) && !string.IsNullOrEmpty(entpackenPfad))
            {
                _DateiBasisOperationen.ZipDateiEntpacken(zipDateinameMitPfad, entpackenPfad);
            }
            // Step one deleted the folder, so this reports whether it exists again afterwards;
            // that is the signal used to decide whether the path is saved.
            return _DateiBasisOperationen.ExistiertDasVerzeichnis(entpackenPfad);
        }

        private void _SpeichereEntpackVerzeichnisnameInDb(ServerParameter serverParameter, string entpackenPfad, bool neueVerzeichnisErstellt)
        {
            // No folder means nothing is recorded in the database.
            if (neueVerzeichnisErstellt == false)
            {
                return;
            }

            var fehlerObjekt = _BrilService.SpeicherePfadFuer(serverParameter.Haendlerid, entpackenPfad);
            // A null FehlerObjekt counts as success; errors are logged at ERROR level with the
            // user id and "IPOS" but do not change the returned result.
            if (fehlerObjekt != null && fehlerObjekt.HatFehler())
            {
                ElvoNex.LogSchreiber.SchreibeLogEintrag(ElvoNex.LogLevel.ERROR, fehlerObjekt.ToString(), serverParameter.UserId, "IPOS", null);
            }
        }
    }
}
