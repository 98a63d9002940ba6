/*
 * Runs one export of manual articles. It fetches the articles changed since the last run, uploads
 * them if there are any, and logs how many were exported. Fetching and uploading share the article
 * list through a field, so they must run in that order. Any exception becomes the returned error
 * text instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;
using static ElvoNex.LogSchreiber;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
    public class ManuelleArtikelExportierer : IManuelleArtikelExportierer
    {
        private readonly IManuelleArtikelService _ManuelleArtikelImplementation;
        private readonly IManuelleArtikelHochlader _ArtikelHochlader;
        
        /// <summary>
        /// Filled by _ErmittleArtikel, then read by the upload and by the success log.
        /// </summary>
        private IList<ManuellerArtikel> _ManuelleArtikel;

        public ManuelleArtikelExportierer() : this(new ManuelleArtikelImplementation(),
            new ManuelleArtikelHochlader())
        {
            
        } 

        public ManuelleArtikelExportierer(IManuelleArtikelService manuelleArtikelImplementation, IManuelleArtikelHochlader artikelHochlader)
        {
            _ManuelleArtikelImplementation = manuelleArtikelImplementation;            
            _ArtikelHochlader = artikelHochlader;
        }

        public string Exportiere(ServerParameter parameter, DateTime? letzteAusfuehrung)
        {
            // Any exception from fetching or uploading is caught. Its full ToString text,
            // including the stack trace, is returned as the error.
            try
            {
                _Exportiere(parameter, letzteAusfuehrung);
            }
            catch(Exception e)
            {
                return e.ToString();
            }
            
            // Reached only when no exception occurred. With zero articles it logs a count of 0.
            _LoggeErfolgsmeldung(parameter);
            return string.Empty;
        }

        private void _LoggeErfolgsmeldung(ServerParameter parameter)
        {
            SchreibeLogEintrag(LogLevel.INFO, $"Es wurden {_ManuelleArtikel.Count} Artikel exportiert.", parameter.UserId, nameof(ExportManuelleArtikelTaskAusfuehrer));
        }

        private void _Exportiere(ServerParameter parameter, DateTime? letzteAusfuehrung)
        {
            _ErmittleArtikel(parameter, letzteAusfuehrung);
            _UebertrageArtikelAnDenWebservice(parameter);
        }

        private void _ErmittleArtikel(ServerParameter parameter, DateTime? letzteAusfuehrung)
        {
            _ManuelleArtikel = _ManuelleArtikelImplementation.Ermittle(parameter, letzteAusfuehrung);
        }

        private void _UebertrageArtikelAnDenWebservice(ServerParameter parameter)
        {
            // An empty list skips the upload entirely. A null list makes Any throw, which
            // Exportiere returns as error text.
            if(!_ManuelleArtikel.Any())
            {
                return;
            }
            _ArtikelHochlader.UpLoad(parameter, _ManuelleArtikel);
        }
    }
}
