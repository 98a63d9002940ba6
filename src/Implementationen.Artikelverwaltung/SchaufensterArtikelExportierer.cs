/*
 * Runs the storefront article export and reports the outcome as text, where an empty string means
 * success. Exportiere stores the parameters, then _ErmittleOptionen reads the transfer path,
 * enabled flag, filter value and EK netto flag through _OptiService. If the export is enabled, the
 * first Mandant and its ILN are loaded. _ErmittleUndExportiereSchaufensterDaten then builds the
 * file name and filter, has the export service write the file and uploads its directory. Every
 * exception after parameter validation is logged and its message returned, and subclasses replace
 * the enabled check and the final data step through the protected virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoNex;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;
using ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using Implementationen.EDI;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelExportierer : ISchaufensterArtikelExportierer
    {
        /// <summary>
        /// Option numbers passed to _OptiService; each read supplies its own default when the
        /// option is absent.
        /// </summary>
        private const int _OptionsNummerFuerTransferPfad = 5002;
        private const int _OptionsNummerSchaufensterArtikelExport = 9400;
        private const int _OptionsNummerFilterFuerSchaufenster = 5301;
        private const int _OptionsNummerEkNettoFuellen = 5302;
        /// <summary>
        /// Shop type handed to the filter creator; a separate constant from the shop type held by
        /// the data loader classes.
        /// </summary>
        private const string _Shopart = "Schuhe.de";

        private readonly ISchaufensterArtikelDateinamenErsteller _SfDateiNamenErsteller;
        private readonly ISchaufensterArtikelFilterErsteller _SfArtikelExportFilterErsteller;
        private readonly ISchaufensterArtikelExportService _SfArtikelExportService;
        private readonly ISchaufensterArtikelVerzeichnisHochlader _VerzeichnisHochlader;
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;

        /// <summary>
        /// Protected so subclasses can set them in their own constructors; the fields below are
        /// filled during each Exportiere call and read by the hooks.
        /// </summary>
        protected IOptiService _OptiService;
        protected IMansService _MansService;
        protected ServerParameter _Parameter;
        protected Mans _Mandant;
        protected string _TransferPfad;
        protected bool _SollExportiertWerden;
        protected int _SchaufensterFilter;
        protected bool _EkNettoExportieren;
        protected DateTime? _LetzteAusfuehrung;

        /// <summary>
        /// Both convenience constructors obtain the uploader from EdiFabrik; only the full
        /// constructor accepts every collaborator.
        /// </summary>
        public SchaufensterArtikelExportierer() 
            : this(new OptiImplementation(), new MansImplementation(), new SchaufensterArtikelDateinamenErsteller(), new SchaufensterArtikelFilterErsteller(),
                  new SchaufensterArtikelExportImplementation(), EdiFabrik.Invoke().Erzeuge<ISchaufensterArtikelVerzeichnisHochlader>(), new VerzeichnisBasisOperationen()) { }
        
        public SchaufensterArtikelExportierer(IOptiService optiService, IMansService mansService) 
            : this(optiService, mansService, new SchaufensterArtikelDateinamenErsteller(), new SchaufensterArtikelFilterErsteller(), new SchaufensterArtikelExportImplementation(),
                  EdiFabrik.Invoke().Erzeuge<ISchaufensterArtikelVerzeichnisHochlader>(), new VerzeichnisBasisOperationen()) { }

        public SchaufensterArtikelExportierer(IOptiService optiService, IMansService mansService, ISchaufensterArtikelDateinamenErsteller sfDateiNamenErsteller,
            ISchaufensterArtikelFilterErsteller sfArtikelExportFilterErsteller, ISchaufensterArtikelExportService sfArtikelExportService,
            ISchaufensterArtikelVerzeichnisHochlader verzeichnisHochlader, IVerzeichnisBasisOperationen verzeichnisBasisOperationen)
        {
            _OptiService = optiService;
            _MansService = mansService;
            _SfDateiNamenErsteller = sfDateiNamenErsteller;
            _SfArtikelExportService = sfArtikelExportService;
            _SfArtikelExportFilterErsteller = sfArtikelExportFilterErsteller;
            _VerzeichnisHochlader = verzeichnisHochlader;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
        }

        public string Exportiere(ServerParameter parameter, DateTime? letzteAusfuehrung)
        {
            // A null parameter throws from here, before the try in _Exportiere, so it is not
            // turned into a return text.
            _PruefeUndSpeichereParameter(parameter, letzteAusfuehrung);
            return _Exportiere();
        }

        private string _Exportiere()
        {
            var ergebnisText = string.Empty;
            try
            {
                ergebnisText = _ErstelleDieDateiUndLadeSieAufDenFtpServer();
            }
            catch (Exception ex)
            {
                // Logging relies on _Parameter, which is non-null by this point.
                _SchreibeLogeintragFuerException(ex);
                ergebnisText = ex.Message;
            }

            return ergebnisText;
        }

        private string _ErstelleDieDateiUndLadeSieAufDenFtpServer()
        {
            // Options are read before the enabled check, so a missing transfer path fails even
            // when the export is switched off.
            _ErmittleOptionen();
            if (_EsSollNichtExportiertWerden())
            {
                return "Der Export der SchaufensterArtikel ist deaktiviert.";
            }

            // Called only when exporting, so a missing Mandant or ILN does not matter for a
            // disabled export.
            _ErmittleMandanten();
            return _ErmittleUndExportiereSchaufensterDaten();
        }

        protected virtual string _ErmittleUndExportiereSchaufensterDaten()
        {
            string dateiname = _SfDateiNamenErsteller.ErstelleDateinamenAus(_TransferPfad, _Mandant.mans_ilnummer);
            IList<Filterkriterium> artikelFilter = _SfArtikelExportFilterErsteller.ErstelleExportArtikelFilterFuer(_Parameter, _Shopart, _SchaufensterFilter);
            // The shop key comes from the filter creator's Shop and is read only after the filter
            // call.
            short shopkey = _SfArtikelExportFilterErsteller.Shop.shop_key_shop;
            FehlerObjekt fehlerObjekt = _SfArtikelExportService.ErmittelUndSchreibeDaten(_Parameter, artikelFilter, shopkey, dateiname, _EkNettoExportieren);
            // The directory is uploaded only after the file was written without error; an upload
            // exception propagates to _Exportiere and its message becomes the result.
            if (!fehlerObjekt.HatFehler())
            {
                _LadeVerzeichnisHoch(dateiname);
            }

            // For example, no error gives an empty string, while an error skips the upload and
            // returns the error object's Anzeigetext.
            return !fehlerObjekt.HatFehler() ? string.Empty : fehlerObjekt.Anzeigetext();
        }

        private void _LadeVerzeichnisHoch(string dateiname)
        {
            _VerzeichnisHochlader.LadeVerzeichnisHoch(_Parameter, _VerzeichnisBasisOperationen.BestimmeVerzeichnis(dateiname));
        }

        private void _PruefeUndSpeichereParameter(ServerParameter parameter, DateTime? letzteAusfuehrung)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            _Parameter = parameter;
            _LetzteAusfuehrung = letzteAusfuehrung;
        }

        private void _ErmittleOptionen()
        {
            _ErmittleTransferPfad();
            _ErmittleOptionsFuerSchaufensterArtikelExport();
            _ErmittleFilterFuerSchaufenster();
            _ErmittleObEkNettoExportiertWird();
        }

        private void _ErmittleTransferPfad()
        {
            // Defaults to empty, so an unset option reaches the check below; null is covered too.
            _TransferPfad = _OptiService.HoleStringWertMitDefault(_Parameter, _OptionsNummerFuerTransferPfad, string.Empty);
            if (string.IsNullOrEmpty(_TransferPfad))
            {
                throw new InvalidDataException("Der Transferpfad konnte nicht ermittelt werden.");
            }
        }

        protected virtual void _ErmittleOptionsFuerSchaufensterArtikelExport()
        {
            // Defaults to false, so the export is off unless the option is set.
            _SollExportiertWerden = _OptiService.HoleBoolWertMitDefault(_Parameter, _OptionsNummerSchaufensterArtikelExport, false);
        }

        private void _ErmittleFilterFuerSchaufenster()
        {
            // Defaults to 0 when unset; passed unchanged to the filter creator or data loader.
            _SchaufensterFilter = _OptiService.HoleIntWertMitDefault(_Parameter, _OptionsNummerFilterFuerSchaufenster, 0);
        }

        private void _ErmittleObEkNettoExportiertWird()
        {
            _EkNettoExportieren = _OptiService.HoleBoolWertMitDefault(_Parameter, _OptionsNummerEkNettoFuellen, false);
        }

        private bool _EsSollNichtExportiertWerden()
        {
            return !_SollExportiertWerden;
        }

        private void _ErmittleMandanten()
        {
            var mandanten = _MansService.HoleAlle(_Parameter);
            if (mandanten == null || !mandanten.Any())
            {
                throw new InvalidDataException("Es konnten keine Mandanteninformationen ermittelt werden.");
            }

            // Only the first Mandant is used; its ILN feeds the file name.
            _Mandant = mandanten.FirstOrDefault();
            // A first entry that is null or has an empty ILN is rejected with its own message.
            if (_Mandant == null || string.IsNullOrEmpty(_Mandant.mans_ilnummer))
            {
                throw new InvalidDataException("Die ILN des Mandanten ist nicht vorhanden.");
            }
        }

        private void _SchreibeLogeintragFuerException(Exception ex)
        {
            LogSchreiber.SchreibeException(ex, _Parameter.UserId, "IPOS");
        }
    }
}
