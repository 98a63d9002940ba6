/*
 * Checks a Brie record's manufacturer data. A malformed GTIN fails at once; after that, any one of
 * GLN, manufacturer number or manufacturer name lets the record pass. With none of them, the
 * localized error text is returned.
 */
using System.Linq;
using ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class HerstellerPruefer : BriePrueferBasis
    {
		
		public HerstellerPruefer()
		{
		    Typ = StandardbridgePruefer.Hersteller;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

            // A null GTIN skips this test, and an empty one passes because All is true when there
            // are no characters, while "40123A" fails.
            if (brie.brie_hersteller_gtin != null && !brie.brie_hersteller_gtin.All(char.IsDigit))
            {
                return ResourcenManager["GtinIstfehlerhaft"];
            }

		    if (!string.IsNullOrWhiteSpace(brie.brie_hersteller_gln))
		    {
		        return string.Empty;
		    }

		    // As in the other checks, 0 counts like null.
		    if ((brie.brie_hersteller_nr != 0) && (brie.brie_hersteller_nr != null))
		    {
		        return string.Empty;
		    }

            if (!string.IsNullOrWhiteSpace(brie.brie_hersteller_bez))
            {
                return string.Empty;
            }
            return ResourcenManager["EssindkeineHerstellerinformationenvorhanden"];
		}	    
	}
}
