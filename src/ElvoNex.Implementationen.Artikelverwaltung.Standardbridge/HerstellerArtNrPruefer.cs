/*
 * Flags a Brie record only when it has neither an article number nor a manufacturer article
 * number; either one alone is enough, and a pass returns an empty string.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class HerstellerArtNrPruefer : BriePrueferBasis
	{
		public HerstellerArtNrPruefer() 
		{
		    Typ = StandardbridgePruefer.Hersteller_ArtikelNr;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

            // Whitespace-only values count as missing, so "  " together with null still gives the
            // error text.
            if (string.IsNullOrWhiteSpace(brie.brie_anr) && string.IsNullOrWhiteSpace(brie.brie_hersteller_anr))
            {
                return ResourcenManager["EsSindWederArtikelNrNochHerstellerArtNrVorhanden"];
            }

		    return string.Empty;
		}	    
	}
}
