/*
 * Validates a Brie record's season name, with a stricter path when _Ermittler reports a season
 * part in the article number. Without that part the name goes straight to the format check. With
 * it, a missing name gets its own message first. Accepted formats are FS/ or HW/ followed by four
 * digits, or STANDARD or ALTWARE; all are compared case-insensitively through ToUpper.
 */
using System;
using System.Linq;
using ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class SaisonPruefer : BriePrueferBasis
	{
		public SaisonPruefer()
		{
		    Typ = StandardbridgePruefer.Saison;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

		    if (!_Ermittler.Enthaelt(ArtikelNrBestandteilTyp.Saison))
                return _PruefAufKorrektesFormat(brie.brie_saisonname);
            
            // Pruefe sets NrFehlt only on this path, so when there is no season part it keeps its
            // earlier value.
            NrFehlt = string.IsNullOrEmpty(brie.brie_saisonname);
            if (!NrFehlt)
                return _PruefAufKorrektesFormat(brie.brie_saisonname);
		    return ResourcenManager["EswurdekeineSaisonangegebenobwohlBestandteilderArtikelNr"];
		}

	    private string _PruefAufKorrektesFormat(string brieSaisonname)
	    {
	        // Both paths reach this method, so an empty name is always an error, even without a
	        // season part.
	        if (string.IsNullOrEmpty(brieSaisonname))
	        {
	            return ResourcenManager["EswurdekeineSaisonangegeben"];
	        }

	        // The length test protects the Substring calls: "fs/2023" splits into "FS/" and the
	        // digits "2023" and passes, while "FS/23" falls through.
	        if (brieSaisonname.Length == 7)
	        {
	            if (brieSaisonname.Substring(0, 3).ToUpper() == "FS/" || brieSaisonname.Substring(0, 3).ToUpper() == "HW/")
	            {
	                if (brieSaisonname.Substring(3, 4).All(char.IsDigit))
	                {
	                    return string.Empty;
	                }
	            }
	        }
	        if (brieSaisonname.ToUpper() == "STANDARD" || brieSaisonname.ToUpper() == "ALTWARE")
	        {
	            return string.Empty;
	        }

	        return ResourcenManager["SaisonHatNichtDasKorrekteFormat"];
	    }
	}
}
