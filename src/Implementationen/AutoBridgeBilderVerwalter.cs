/*
 * Copies and shrinks the image for an article created through the bridge. The first record in the
 * group with an image name is used, and the file is copied from the transfer folder into the
 * article image folder. The copy is named after the matchcode plus "01.jpg" and is then scaled.
 * Both folders are read from options (keys 5002 and 5000) and created if missing, once per
 * instance on the first call that has an image. Copy and scale problems go into an error list
 * reset on every call. If that list is not empty, the texts are appended to every record of the
 * group and null is returned. A missing option or a folder that cannot be created throws
 * ErgebnisFehler.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using System.IO;

namespace Implementationen
{
    /// <summary>
    /// Verwaltet die Bilder im Rahmen der Artikelanlage über die Bridge
    /// </summary>
    public class AutoBridgeBilderVerwalter : BehandleErgebnisExceptionBasis, IAutoBridgeBilderVerwalter
    {
        private readonly IOptiService _OptiImplementation;
        private readonly IBildSkalierer _BildSkalierer;
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;
        private readonly IDateiBasisOperationen _DateiBasisOperationen;
        private readonly IWinWaResourcenManager _ResourcenManager;
        /// <summary>
        /// These fields are set only by the first successful _Init. Later calls reuse the first
        /// caller's parameters and folders.
        /// </summary>
        private ServerParameter _ServerParameter;
        private string _TransferBilderPfad;
        private string _IposBilderPfad;
        /// <summary>
        /// Rebuilt on every call, so errors never carry over between groups.
        /// </summary>
        private List<string> _Fehlerliste;
        private bool _IstInitialisiert;

        /// <summary>
        /// Initialisiert eine Instanz der Klasse <see cref="AutoBridgeBilderVerwalter"/>
        /// </summary>
        public AutoBridgeBilderVerwalter()
            : this(new OptiImplementation(),
                   new BildSkalierer(),
                   new VerzeichnisBasisOperationen(),
                   new DateiBasisOperationen(), 
                   new WinWaResourcenManager())
        {
        }

        /// <summary>
        /// Initialisiert die Klasse <see cref="AutoBridgeBilderVerwalter"/>
        /// </summary>
        /// <param name="optiImplementation">Der <see cref="IOptiService"/></param>
        /// <param name="bildSkalierer">Der <see cref="IBildSkalierer"/></param>
        /// <param name="verzeichnisBasisOperationen">Der <see cref="IVerzeichnisBasisOperationen"/></param>
        /// <param name="dateiBasisOperationen">Der <see cref="IDateiBasisOperationen"/></param>
        /// <param name="winWaResourcenManager">Der <see cref="IWinWaResourcenManager"/></param>
        public AutoBridgeBilderVerwalter(
            IOptiService optiImplementation,
            IBildSkalierer bildSkalierer, 
            IVerzeichnisBasisOperationen verzeichnisBasisOperationen, 
            IDateiBasisOperationen dateiBasisOperationen, 
            IWinWaResourcenManager winWaResourcenManager)
        {
            _OptiImplementation = optiImplementation;
            _BildSkalierer = bildSkalierer;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
            _DateiBasisOperationen = dateiBasisOperationen;
            _ResourcenManager = winWaResourcenManager;
        }

        /// <summary>
        /// Erstellt den Bildnamen anhand des <paramref name="agruMatchcode"/>
        /// </summary>
        /// <param name="serverParameter">Der <see cref="ServerParameter"/></param>
        /// <param name="brieGruppe">Die gruppierten <see cref="Brie"/></param>
        /// <param name="agruMatchcode">Der Artikel-Matchcode</param>
        /// <returns>Liefert den Bildnamen zurück</returns>
        public string ErstelleBildNameUndKopiereBild(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, int agruMatchcode)
        {
            var brie = brieGruppe.FirstOrDefault(x => !string.IsNullOrEmpty(x.brie_bildname));
            
            // Groups without any image name return null before any option or folder is touched.
            if (brie == null)
                return null;

            _Init(serverParameter);

            return _VerarbeiteBild(brieGruppe, brie.brie_bildname, agruMatchcode);
        }

        private string _VerarbeiteBild(IEnumerable<Brie> brieGruppe, string originalerbildname, int agruMatchcode)
        {
            // Matchcode 4711 gives "471101.jpg" in the article image folder, which replaces any
            // existing file of that name if the copy operation overwrites.
            var neuerBildnameMitPfad = _ErstelleNeuenBildnamenMitPfad(agruMatchcode);
            var originalerBildnameMitPfad = _ErstelleOriginalenBildnamenMitPfad(originalerbildname);

            // Scaling is attempted only after a successful copy.
            if (_KopiereBild(neuerBildnameMitPfad, originalerBildnameMitPfad))
            {
                _SkaliereBild(neuerBildnameMitPfad);
            }

            // Returns the bare file name without folder. A copy that worked but failed to scale
            // still yields null.
            if (!_Fehlerliste.Any())
            {
                return Path.GetFileName(neuerBildnameMitPfad);
            }

            _TrageFehlerEin(brieGruppe);
            return null;
        }

        private void _TrageFehlerEin(IEnumerable<Brie> brieGruppe)
        {
            // Errors are joined with spaces and appended: an empty message plus "A" and "B"
            // becomes "A B".
            brieGruppe.ToList().ForEach(x => x.brie_fehlermeldung = (x.brie_fehlermeldung.Trim() + " " + string.Join(" ", _Fehlerliste)).Trim());
        }

        private void _Init(ServerParameter serverParameter)
        {
            // Reset before the early return, so every call starts with an empty list even after
            // initialization.
            _Fehlerliste = new List<string>();
            if (_IstInitialisiert)
            {
                return;
            }

            _ServerParameter = serverParameter;
            _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            _ErmittelBilderPfadeAusOpti();
            _IstInitialisiert = true;
        }

        private string _ErstelleOriginalenBildnamenMitPfad(string originalerBildname)
        {
            return _DateiBasisOperationen.FuegeZusammen(_TransferBilderPfad, originalerBildname);
        }

        private string _ErstelleNeuenBildnamenMitPfad(int agruMatchcode)
        {
            var neuerBildname = string.Format("{0}01.jpg", agruMatchcode);
            return _DateiBasisOperationen.FuegeZusammen(_IposBilderPfad, neuerBildname);
        }

        private bool _KopiereBild(string neuerBildnameMitPfad, string originalerBildnameMitPfad)
        {
            try
            {
                // Names whose full path resolves outside the transfer folder, such as "..\x.jpg",
                // are reported as not present, just like a missing file.
                if (!_LiegtImTransferBilderPfad(originalerBildnameMitPfad) || !_DateiBasisOperationen.ExistiertDieDatei(originalerBildnameMitPfad))
                {
                    _Fehlerliste.Add(string.Format(_ResourcenManager["BildNichtVorhanden"], Path.GetFileName(originalerBildnameMitPfad)));
                    return false;
                }

                _DateiBasisOperationen.DateiKopieren(originalerBildnameMitPfad, neuerBildnameMitPfad);
                return true;
            }
            catch (System.Exception ex)
            {
                // Any copy exception is logged and reported with a generic text, and the method
                // returns false.
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                _Fehlerliste.Add(_ResourcenManager["FehlerBeimBildKopieren"]);
            }

            return false;
        }

        private bool _LiegtImTransferBilderPfad(string bildnameMitPfad)
        {
            var basisPfad = Path.GetFullPath(_TransferBilderPfad);
            // The trailing separator keeps a sibling folder such as "Bilder2" from passing the
            // prefix test for "Bilder". The comparison ignores case.
            if (!basisPfad.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basisPfad += Path.DirectorySeparatorChar;
            }

            var vollerPfad = Path.GetFullPath(bildnameMitPfad);
            return vollerPfad.StartsWith(basisPfad, System.StringComparison.OrdinalIgnoreCase);
        }

        private void _SkaliereBild(string neuerBildnameMitPfad)
        {
            try
            {
                // Scaling errors are logged and reported, but the copied file stays in place.
                _BildSkalierer.VerkleinereUndSpeichereBild(neuerBildnameMitPfad, 640, 480, 51200);
            }
            catch (System.Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                _Fehlerliste.Add(_ResourcenManager["FehlerBeimBildSkalieren"]);
            }
        }

        private void _ErmittelBilderPfadeAusOpti()
        {
            _TransferBilderPfad = _ErstelleBilderQuellpfad();
            _IposBilderPfad = _ErstelleBilderZielpfad();
        }

        private string _ErstelleBilderZielpfad()
        {
            var bilderPfadIpos = _OptiImplementation.HoleStringWertMitDefault(_ServerParameter, 5000, string.Empty);

            // An empty option is an error, while a missing folder is created and checked again.
            if (string.IsNullOrEmpty(bilderPfadIpos))
            {
                throw new ErgebnisFehler(_ResourcenManager["KeinBildpfadvorhanden"]);
            }

            if (_VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(bilderPfadIpos))
            {
                return bilderPfadIpos;
            }

            _VerzeichnisBasisOperationen.ErstelleVerzeichnis(bilderPfadIpos);

            if (!_VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(bilderPfadIpos))
            {
                throw new ErgebnisFehler(_ResourcenManager["BildpfadIstNichtvorhanden"] + "\r\n" + bilderPfadIpos);
            }

            return bilderPfadIpos;
        }

        private string _ErstelleBilderQuellpfad()
        {
            var transferBilderPfad = _OptiImplementation.HoleStringWertMitDefault(_ServerParameter, 5002, string.Empty);

            if (string.IsNullOrEmpty(transferBilderPfad))
            {
                throw new ErgebnisFehler(_ResourcenManager["KeinTransferpfadvorhanden"]);
            }

            // The image subfolder is appended to the configured transfer path before the existence
            // check.
            transferBilderPfad = _VerzeichnisBasisOperationen.Combine(transferBilderPfad, @"Standardbridge\Bilder");

            if (_VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(transferBilderPfad))
            {
                return transferBilderPfad;
            }

            _VerzeichnisBasisOperationen.ErstelleVerzeichnis(transferBilderPfad);

            if (!_VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(transferBilderPfad))
            {
                throw new ErgebnisFehler(_ResourcenManager["StandardbridgeBilderVerzeichnisIstNichtvorhanden"] + "\r\n" + transferBilderPfad);
            }

            return transferBilderPfad;
        }
    }
}
