/*
 * Builds the "range|size" search text with both parts trimmed and null treated as empty. Example:
 * "DA " and " 38" give "DA|38".
 */
namespace Implementationen
{
    /// <summary>Bildet den Suchtext "Groessengang|Groesse", den GroesseSucheImplementation wieder zerlegt.</summary>
    public class GroessengangGroesseBearbeiter : IGroessengangGroessseBearbeiter
    {
        /// <summary>
        /// GroesseSucheImplementation splits on this same constant, so changing it changes both the
        /// building and the parsing of the text.
        /// </summary>
        public const char Trennzeichen = '|';

        public string ErstelleGroessengangGroesseString(string groessengang, string groesse)
        {
            return (groessengang ?? string.Empty).Trim() + Trennzeichen + (groesse ?? string.Empty).Trim();
        }
    }
}
