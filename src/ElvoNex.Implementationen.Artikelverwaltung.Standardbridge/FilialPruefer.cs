/*
 * Rejects a Brie record that has a stock quantity but no branch, and returns an empty string when
 * the record passes.
 */
using ElvoNex.Globaledefinitionen.WebKatalog.Backend;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.GlobaleDefinitionen.Stammdaten.Backend;
using ElvoNex.Tools.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class FilialPruefer : BriePrueferBasis
	{
		public FilialPruefer()
		{
		    Typ = StandardbridgePruefer.Filiale;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

            // A stock of 0 counts the same as null, so with no stock there is no branch to check.
            if ((brie.brie_bestand == 0) || (brie.brie_bestand == null))
		        return string.Empty;

		    // A branch of 0 counts as missing, so only a non-null, non-zero branch passes.
		    if ((brie.brie_filiale != 0) && (brie.brie_filiale != null))
		        return string.Empty;

		    return ResourcenManager["EsWurdeEinBestandAberKeineFilialeAngegeben"];
		}	    
	}
}
