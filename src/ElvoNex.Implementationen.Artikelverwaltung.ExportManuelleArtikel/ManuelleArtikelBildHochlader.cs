/*
 * Uploads the pictures of manual articles to a web service. For each article, it loads the file
 * named by its picture name through an IDateiLader. It then wraps the bytes with the web-service
 * picture name and the manufacturer, and saves the result through IWebBildProxy. The server
 * parameters are stored in a field when LadeBilderHochFuer starts, and all private helpers read
 * them from there. A missing file or a missing manufacturer is logged without stopping the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Edi;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.WebService;
using Implementationen;
using static ElvoNex.LogSchreiber;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
    public class ManuelleArtikelBildHochlader : IManuelleArtikelBildHochlader
    {
        private readonly IDateiLader _BildLader;
        private readonly IWebBildProxy _WebBildProxy;
        /// <summary>
        /// Set by _PruefeParameter at the start of each LadeBilderHochFuer call, and read by every
        /// helper. The helpers therefore only work after that call has stored it.
        /// </summary>
        private ServerParameter _ServerParameter;

        public ManuelleArtikelBildHochlader() : this(new IposBilderLader(), EdiFabrik.Invoke().Erzeuge<IWebBildProxy>())
        {
            
        } 

        public ManuelleArtikelBildHochlader(IDateiLader bilderlader, IWebBildProxy webBildProxy)
        {
            _BildLader = bilderlader;
            _WebBildProxy = webBildProxy;
        }

        public void LadeBilderHochFuer(ServerParameter serverParameter, IList<ManuellerArtikel> artikelliste)
        {
            // Validation must run before the loop, because it is what fills _ServerParameter for
            // the helpers.
            _PruefeParameter(serverParameter, artikelliste);
            foreach (var manuellerArtikel in artikelliste)
            {                
                _HoleUndSpeichereBild(manuellerArtikel);
            }
        }        

        private void _HoleUndSpeichereBild(ManuellerArtikel manuellerArtikel)
        {
            // Articles without a picture name are skipped, so no file is loaded and nothing is
            // saved for them.
            if(string.IsNullOrEmpty(manuellerArtikel.Bildname))
            {
                return;
            }
            var bild = _ErstelleBild(manuellerArtikel);

            if (bild != null)
            {
                _WebBildProxy.Speichere(_ServerParameter, bild);
            }            
        }

        private ManuellerArtikelBild _ErstelleBild(ManuellerArtikel manuellerArtikel)
        {
            var bildname = manuellerArtikel.Bildname;

            if (string.IsNullOrEmpty(bildname))
            {
                return null;
            }

            // A null result means the file was not found. This is logged at INFO level and returns
            // null, so that article is skipped while the others continue.
            var bild = _BildLader.LadeDatei(_ServerParameter, bildname);
            if (bild == null)
            {
                SchreibeLogEintrag(LogLevel.INFO, $"Bild '{bildname}' ist nicht vorhanden.", _ServerParameter.UserId, "ManuellIManuelleArtikelBildHochlader");
                return null;
            }
            return _ErstelleManuellerArtikelBild(manuellerArtikel, bild);
        }

        private ManuellerArtikelBild _ErstelleManuellerArtikelBild(ManuellerArtikel manuellerArtikel, byte[] bild)
        {
            // The stored name is BildnameWebService, not the local Bildname used to load the file.
            return new ManuellerArtikelBild
            {
                Bild = bild,
                Bildname = manuellerArtikel.BildnameWebService,
                Hersteller = _ErmittelHersteller(manuellerArtikel)
            };
        }

        /// <summary>
        /// Takes the first property whose Typ equals the name of Artikeleigenschaft.Hersteller and
        /// returns its value trimmed. If it is missing or empty, the method logs an error and
        /// returns null. The picture is still built and saved with a null manufacturer.
        /// </summary>
        private string _ErmittelHersteller(ManuellerArtikel manuellerArtikel)
        {
            var herstellerEigenschaft =
                manuellerArtikel.Eigenschaften.FirstOrDefault(
                    x => x.Typ == Artikeleigenschaft.Hersteller.ToString());

            if (herstellerEigenschaft == null || string.IsNullOrEmpty(herstellerEigenschaft.Wert))
            {
                SchreibeLogEintrag(LogLevel.ERROR, "Es konnte der Hersteller nicht ermittelt werden.",
                    _ServerParameter.UserId, "ManuellIManuelleArtikelBildHochlader");
                return null;
            }
            return herstellerEigenschaft.Wert.Trim();
        }

        private void _PruefeParameter(ServerParameter serverParameter, IList<ManuellerArtikel> artikelliste)
        {
            // The list is checked first, so if both arguments are null the exception names
            // artikelliste.
            if(artikelliste == null)
            {
                throw new ArgumentNullException(nameof(artikelliste));
            }

            if(serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }

            _ServerParameter = serverParameter;
        }
    }
}
