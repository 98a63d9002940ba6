/*
 * Checks a Brie record's target selling price against its purchase prices and its reduced price; a
 * missing or zero target price passes. When a non-zero net purchase price exists, only that price
 * is compared. Otherwise the gross purchase price is compared, then the reduced price.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO;
using ElvoNex.Datenzugriff.Artikelverwaltung.DataAdapter;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class VkSollPruefer : BriePrueferBasis
	{
		public VkSollPruefer()
		{
		    Typ = StandardbridgePruefer.VkSoll;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

            if ((brie.brie_vk_soll == null) || (brie.brie_vk_soll == 0))
                return "";

            if ((brie.brie_ek_netto != null) 
                && (brie.brie_ek_netto != 0))
		    {
                // Equal prices and a target below cost return different messages; for example,
                // ek_netto 10 with vk_soll 9 gives the "smaller" text.
                if ((brie.brie_ek_netto == brie.brie_vk_soll) )
		            return ResourcenManager["VKSolldarfnichtgleichdemEKNettosein"];
                if ((brie.brie_vk_soll < brie.brie_ek_netto) )
                    return ResourcenManager["DerVkSolldarfnichtkleineralsderEkNettosein"];

                return string.Empty;
            }

            if ((brie.brie_ek_brutto == brie.brie_vk_soll))
                return ResourcenManager["VKSolldarfnichtgleichdemEKBruttosein"];
		    if ((brie.brie_vk_soll < brie.brie_ek_brutto ))
                return ResourcenManager["DerVkSolldarfnichtkleineralsderEkBruttosein"];

            if ((brie.brie_vk_soll == brie.brie_vk_redu)
                && (brie.brie_vk_redu != null))
            {
                // A reduced price equal to the target is reset to 0 on the record, and the check
                // passes.
                brie.brie_vk_redu = 0;
                return string.Empty;
            }

            // A reduced price above the target is an error; a lower reduced price passes.
            if ((brie.brie_vk_soll < brie.brie_vk_redu ) && (brie.brie_vk_redu != null))
		    {
		        return ResourcenManager["DerVkSolldarfnichtkleineralsderVkRedusein"];
		    }

		    return string.Empty;
		}	    
	}
}
