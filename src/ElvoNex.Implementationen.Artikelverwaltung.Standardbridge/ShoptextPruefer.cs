/*
 * Rejects a Brie shop text that contains any character other than letters, digits, punctuation or
 * whitespace; a null or whitespace-only text passes. An exception during the scan is logged and
 * returned as a message rather than thrown.
 */
using System;
using ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public class ShoptextPruefer : BriePrueferBasis
	{
		public ShoptextPruefer() 
		{
		    Typ = StandardbridgePruefer.Shoptext;
		}

		public override string Pruefe(Brie brie)
		{
            _Init();

            try
            {
                if (!string.IsNullOrWhiteSpace(brie.brie_shoptext))
                {
                    foreach (var character in brie.brie_shoptext)
                    {
                        // Char.IsNumber also accepts numerals such as superscript digits, while
                        // symbols like '€', '+' or '<' count as special characters, and the scan
                        // stops at the first one.
                        if (!Char.IsLetter(character) && !Char.IsNumber(character) && !Char.IsPunctuation(character) && !Char.IsWhiteSpace(character))
                        {
                            return ResourcenManager["DerShoptextenthaeltSonderzeichen"];
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception is logged first, and its message is then appended to the returned
                // text, so the caller sees an ordinary non-empty check result.
                LogSchreiber.SchreibeException(LogLevel.Error, exp, "User", "IPOS");
                return "Fehler beim Prüfen des Shoptextes des Brie-Satzes: " + exp.Message;
            }
		    return string.Empty;
		}	    
	}
}
