/*
 * Uploads manual articles. It first saves the article data through the web proxy from EdiFabrik,
 * then passes the same list to the picture uploader. Exceptions from either step go to the caller.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.WebService;
using Implementationen.EDI;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
    public class ManuelleArtikelHochlader : IManuelleArtikelHochlader
    {
        private readonly IWebManuelleArtikelProxy _ArtikelService;
        private readonly IManuelleArtikelBildHochlader _BildHochlader;

        public ManuelleArtikelHochlader() : this(EdiFabrik.Invoke().Erzeuge<IWebManuelleArtikelProxy>(), new ManuelleArtikelBildHochlader())
        {
            
        } 

        public ManuelleArtikelHochlader(IWebManuelleArtikelProxy artikelService, IManuelleArtikelBildHochlader bildHochlader)
        {
            _ArtikelService = artikelService;
            _BildHochlader = bildHochlader;
        }

        public void UpLoad(ServerParameter paramter, IList<ManuellerArtikel> artikelliste)
        {
            // Articles are saved before their pictures. If this call throws, no pictures are
            // uploaded.
            _ArtikelService.SpeichereManuelleArtikel(paramter, artikelliste);

            _BildHochlader.LadeBilderHochFuer(paramter, artikelliste);   
        }
    }
}
